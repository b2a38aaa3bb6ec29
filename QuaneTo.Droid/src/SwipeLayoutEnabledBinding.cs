/*
 * Binds a boolean to whether a SwipeLayout responds to swipes.
 */
using System;
using MvvmCross.Binding.Droid.Target;
using AndroidSwipeLayout;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    public class SwipeLayoutEnabledBinding : MvxAndroidTargetBinding
    {
        SwipeLayout swipeLayout;

        public SwipeLayoutEnabledBinding(object target) : base(target)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            swipeLayout = target as SwipeLayout;
            // The bound value must be a non-null bool; the unboxing cast throws otherwise. Targets
            // that are not a SwipeLayout are ignored.
            bool enabled = (bool)value;

            if(swipeLayout != null) {
                swipeLayout.SwipeEnabled = enabled;
            }        
        }       
    }
}
