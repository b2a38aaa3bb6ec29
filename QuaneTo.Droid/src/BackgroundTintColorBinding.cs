/*
 * Tints a view's existing background drawable rather than replacing it, so the background keeps
 * its shape while its color follows the bound MvxColor or Android Color. Any exception during
 * tinting is caught and discarded, so a failure leaves the view as it was.
 */
using System;
using Android.Views;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class BackgroundTintColorBinding : MvxAndroidTargetBinding
    {
        public BackgroundTintColorBinding(View view) : base(view)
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
                var relativeLayout = target as Android.Views.View;

                var color = value as MvxColor;
                if (color != null)
                {
                    var backgroundDrawable = relativeLayout.Background;
                    // DrawableCompat.Wrap returns a drawable that supports tinting on older
                    // Android levels. The wrapped instance, not the original, is set back as the
                    // background so the tint shows.
                    backgroundDrawable = AndroidX.Core.Graphics.Drawable.DrawableCompat.Wrap(backgroundDrawable);
                    AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(backgroundDrawable, new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                    relativeLayout.SetBackgroundDrawable(backgroundDrawable);
                    return;
                }

                if (value is Android.Graphics.Color)
                {
					var newValue = (Android.Graphics.Color)value;
					var backgroundDrawable = relativeLayout.Background;
					backgroundDrawable = AndroidX.Core.Graphics.Drawable.DrawableCompat.Wrap(backgroundDrawable);
					// In this branch the Color is passed as its packed int value instead of being
					// rebuilt from components.
					AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(backgroundDrawable, (int)newValue);
					relativeLayout.SetBackgroundDrawable(backgroundDrawable);
                    return;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
