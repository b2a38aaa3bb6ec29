/*
 * Binds a boolean to a TextView's weight: true makes it bold and false makes it normal, keeping
 * the current typeface family.
 */
using System;
using Android.Graphics;
using Android.Widget;
using QuaneTo.Core.Converters;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Converters;
using MvvmCross.Binding.Droid.Target;

namespace QuaneTo.Droid
{
    public class TextViewStyleBinding : MvxAndroidTargetBinding
    {
        public TextViewStyleBinding(TextView view) : base(view) { }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {            
            var textView = target as TextView;
            var isTextBold = (bool) value;

            if (isTextBold)
            {
                textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
            }
            else
            {
                // The typeface is first re-created in Normal style. Passing the current bold
                // typeface with Normal alone would leave the text bold.
                textView.SetTypeface(Typeface.Create(textView.Typeface, TypefaceStyle.Normal), TypefaceStyle.Normal);
            }            
        }
    }
}
