/*
 * Binds a bool to SwipeLayout.SwipeEnabled, so the view model can turn swiping on or off for a
 * row; targets that are not a SwipeLayout are ignored.
 */
using System;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Core.ViewModels;
using AndroidSwipeLayout;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;

namespace QuaneTo.Droid
{
    public class EnableSwipeBinding : MvxAndroidTargetBinding
    {

        public EnableSwipeBinding(object target) : base(target)
        {
        }

        public override Type TargetType
        {
            get
            {
                return typeof(bool);
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            SwipeLayout swipeLayout = target as SwipeLayout;
            // The value must be a boxed bool; a null or other type throws here, before the target
            // check.
            var isDraggable = (bool)value;

            if (swipeLayout != null)
            {
                swipeLayout.SwipeEnabled = isDraggable;

            }
        }

        /// <summary>
        /// Only forwards to the base class; all the work happens in SetValueImpl.
        /// </summary>
        public override void SetValue(object value)
        {
            base.SetValue(value);
        }
    }
}
