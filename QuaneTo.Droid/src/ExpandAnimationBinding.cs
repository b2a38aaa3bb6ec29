/*
 * Turns a bound bool into a quarter-turn rotation of the target view about its centre over 80
 * milliseconds: 0 to 90 degrees for true, 90 back to 0 for false.
 */
using System;
using Android.Views;
using Android.Views.Animations;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    public class ExpandAnimationBinding : MvxAndroidTargetBinding
    {
        public ExpandAnimationBinding(object target) : base(target)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as View;
            // Null and non-bool values are ignored, leaving the view as it is.
            if (value != null && value is bool)
            {
                if ((bool)value)
                {
                    var anim = new RotateAnimation(0f, 90f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                    anim.Duration = 80;
                    // FillAfter keeps the view drawn at the end angle after the animation
                    // finishes; without it the view would snap back to its unrotated state.
                    anim.FillAfter = true;
                    view.StartAnimation(anim);
                }
                else
                {
                    var anim = new RotateAnimation(90f, 0f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                    anim.Duration = 80;
                    anim.FillAfter = true;
                    view.StartAnimation(anim);
                }
            }
        }
    }
}
