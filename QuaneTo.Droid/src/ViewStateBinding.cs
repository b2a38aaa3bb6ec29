/*
 * Shows a bound bool as a view's enabled state, fading a disabled view to 60% opacity and
 * restoring full opacity when it is enabled.
 */
using Android.Views;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class ViewStateBinding : MvxAndroidTargetBinding
    {
        public ViewStateBinding(View imageButton) : base(imageButton)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as View;
            // Only false disables; the cast requires a boxed bool.
            if ((bool)value == false)
            {
                view.Alpha = 0.6f;
                view.Enabled = false;
            }
            else
            {
                view.Alpha = 1f;
                view.Enabled = true;
            }
        }
    }
}
