/*
 * MvvmCross target binding that paints an Android view's background a solid color. The bound value
 * may be a cross-platform MvxColor or a native Android Color. Any other value, including null,
 * leaves the background unchanged.
 */
using System;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class BackgroundColorBinding : MvxAndroidTargetBinding
    {
        public BackgroundColorBinding(Android.Views.View view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(object); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            var textView = target as Android.Views.View;

            // MvxColor is tried first, and its components are passed in R, G, B, A order to build
            // the native color.
            var color = value as MvxColor;
            if (color != null)
            {
                textView.SetBackgroundColor(new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                return;
            }

            // A native Color is applied as it is, with no conversion.
            if (value is Android.Graphics.Color)
            {
                var newValue = (Android.Graphics.Color)value;
                textView.SetBackgroundColor(newValue);
                return;
            }
        }
    }
}
