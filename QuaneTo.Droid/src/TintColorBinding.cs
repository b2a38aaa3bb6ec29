/*
 * Tints an ImageView by applying a color filter built from a bound MvxColor or native Android
 * Color. Values of any other type leave the current filter in place.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class TintColorBinding : MvxAndroidTargetBinding
    {
        public TintColorBinding(ImageView view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(object); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = target as ImageView;

            var color = value as MvxColor;
            if (color != null)
            {
                // SetColorFilter with a plain color uses the SrcAtop blend mode, so transparent
                // pixels of the image stay transparent.
                imageView.SetColorFilter(new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                return;
            }

            if (value is Android.Graphics.Color)
            {
                var newValue = (Android.Graphics.Color)value;
                // A native Color goes to the same filter call without conversion.
                imageView.SetColorFilter(newValue);
                return;
            }
        }
    }
}
