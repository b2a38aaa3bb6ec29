/*
 * Binds a bool to the UnderlineText bit of a TextView's paint flags, changing only that bit each
 * time the value is set.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Underlines the text while true, keeping the view's other paint flags.
    /// </summary>
    public class UnderlineTextBinding : MvxAndroidTargetBinding
    {
        public UnderlineTextBinding(TextView view) : base(view) { }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            var textView = target as TextView;
            // The value is unboxed directly, so a null or non-bool value throws instead of
            // counting as false.
            if ((bool)value)
            {
                textView.PaintFlags |= PaintFlags.UnderlineText;
            }
            else
            {
                // ANDing with the complement clears just the underline bit, so a view with
                // underline and anti-alias set keeps anti-alias.
                textView.PaintFlags &= ~PaintFlags.UnderlineText;
            }
        }
    }
}
