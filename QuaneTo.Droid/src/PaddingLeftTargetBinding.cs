/*
 * Sets a view's left padding from a bound value while keeping its top, right and bottom padding.
 */
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class PaddingLeftTargetBinding : MvxAndroidTargetBinding
    {
        public PaddingLeftTargetBinding(View target) : base(target)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            View view = target as View;
            if (view == null)
            {
                return;
            }

            // Convert.ToInt32 accepts any convertible number or numeric string and turns null into
            // 0; a fractional value such as 12.6 rounds to 13.
            int valueAsInt = Convert.ToInt32(value);
            view.SetPadding(valueAsInt, view.PaddingTop, view.PaddingRight, view.PaddingBottom);
            view.RequestLayout();
        }

        public override Type TargetType => typeof(View);
    }
}
