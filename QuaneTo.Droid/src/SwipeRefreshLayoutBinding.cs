/*
 * MvvmCross passes each new bound value to SetValueImpl, which writes it to the layout's
 * Refreshing flag, so the spinner shows exactly while the value is true.
 */
using System;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Droid.Support.V4;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Shows the pull-to-refresh spinner while the bound value is true.
    /// </summary>
    public class SwipeRefreshLayoutBinding : MvxAndroidTargetBinding
    {
        public SwipeRefreshLayoutBinding(MvxSwipeRefreshLayout view) : base(view) { }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var swipeRefreshLayout = target as MvxSwipeRefreshLayout;
            // The unboxing cast expects a bool; a null or non-bool value throws here.
            swipeRefreshLayout.Refreshing = (bool)value;
        }
    }
}
