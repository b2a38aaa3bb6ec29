/*
 * Closes a SwipeLayout when the bound value becomes true.
 */
using Android.Views;
using AndroidSwipeLayout;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class SwipeLayoutCloseBinding : MvxAndroidTargetBinding
    {
        public override Type TargetType => typeof(SwipeLayout);

        public SwipeLayoutCloseBinding(object target) : base(target)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as SwipeLayout;
            if (view != null)
            {
                bool isClose = (bool)value;
                // False does nothing, so this binding never opens the layout.
                if (isClose)
                {
                    view.Close();
                }
            }
        }
    }
}
