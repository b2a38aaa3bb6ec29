/*
 * Binds a Button's text color to an MvxColor or a native Android Color. Other value types are
 * ignored, and any exception raised while applying the color is caught and discarded.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class ButtonTextColorBinding : MvxAndroidTargetBinding
    {
        public ButtonTextColorBinding(Button view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(object); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                // If the target is not a Button, the cast yields null, and the exception from
                // using it is absorbed by the catch below.
                var textView = target as Button;
                var color = value as MvxColor;
                if (color != null)
                {
                    textView.SetTextColor(new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                }
                else if (value is Android.Graphics.Color)
                {
                    // A native Color is applied unchanged.
                    var newValue = (Android.Graphics.Color)value;
                    textView.SetTextColor(newValue);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
