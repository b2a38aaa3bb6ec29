/*
 * Tints the compound drawables of a TextView (left, top, right, bottom) with a color from an
 * MvxColor or a native Android Color. Both branches read the four drawables, wrap and tint each
 * one that is present, and then write all four back in the same order. Slots without a drawable
 * stay null.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class DrawableTintColorBinding : MvxAndroidTargetBinding
    {
        public DrawableTintColorBinding(TextView view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(object); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            var textView = target as TextView;
            var color = value as MvxColor;
            if (color != null)
            {
                // The returned array has four slots. Unused slots are null and are skipped by the
                // loop.
                var drawables = textView.GetCompoundDrawables();
                for (int i = 0; i < drawables.Length; i++)
                {
                    if (drawables[i] != null)
                    {
                        // The wrapped drawable replaces the array entry, so the tinted instance is
                        // the one written back below.
                        drawables[i] = AndroidX.Core.Graphics.Drawable.DrawableCompat.Wrap(drawables[i]);
                        AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(drawables[i], new Android.Graphics.Color(color.R, color.G, color.B, color.A));
                    }
                }
                // Writing the array back in index order keeps each tinted drawable in the slot it
                // came from.
                textView.SetCompoundDrawables(drawables[0], drawables[1], drawables[2], drawables[3]);
                return;
            }

            if (value is Android.Graphics.Color)
            {
				var newValue = (Android.Graphics.Color)value;
				var drawables = textView.GetCompoundDrawables();
				for (int i = 0; i < drawables.Length; i++)
				{
                    if (drawables[i] != null)
                    {
                        drawables[i] = AndroidX.Core.Graphics.Drawable.DrawableCompat.Wrap(drawables[i]);
                        // The native Color is passed as its packed ARGB int.
                        AndroidX.Core.Graphics.Drawable.DrawableCompat.SetTint(drawables[i], (int)newValue);
                    }
				}
				textView.SetCompoundDrawables(drawables[0], drawables[1], drawables[2], drawables[3]);
                return;
            }
        }
    }
}
