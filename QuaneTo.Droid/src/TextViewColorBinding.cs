/*
 * Sets a TextView's text color from a bound MvxColor or native Android Color. Other types are
 * ignored, and any exception thrown while applying the color is caught and discarded.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class TextViewColorBinding : MvxAndroidTargetBinding
    {
        public TextViewColorBinding(TextView view) : base(view)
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
                var textView = target as TextView;
                // MvxColor components are mapped in R, G, B, A order to a native Color, while a
                // native Color is applied unchanged.
                var color = value as MvxColor;
                if (color != null)
                {
                    textView.SetTextColor(new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                }
                else if (value is Android.Graphics.Color)
                {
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
