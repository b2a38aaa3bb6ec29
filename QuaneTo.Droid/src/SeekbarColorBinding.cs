/*
 * Colors a SeekBar from a bound MvxColor or Android Color. The progress track is tinted with the
 * color, and the thumb is replaced by a drawn circle built in that color. The thumb is a
 * three-layer drawable: a radial glow, a white disc and a smaller colored dot. Sizes are given in
 * dp and converted to pixels using the display density.
 */
using System;
using Android.Graphics.Drawables;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid
{
    public class SeekbarColorBinding : MvxAndroidTargetBinding
    {
        public SeekbarColorBinding(SeekBar view) : base(view)
        {
        }

        public override Type TargetType
        {
            get { return typeof(object); }
        }

        protected override void SetValueImpl(object target, object value)
        {
            SeekBar seekBar = target as SeekBar;

            // A value of any other type leaves this default Color in place, and the track and
            // thumb are still rebuilt with it.
            Android.Graphics.Color newValue = new Android.Graphics.Color();
            var color = value as MvxColor;
            if (color != null)
            {
                newValue = new Android.Graphics.Color(color.R, color.G, color.B, color.A);
            }
            else if (value is Android.Graphics.Color)
            {
                newValue = (Android.Graphics.Color)value;
            }

            // SrcIn keeps the shape of the progress drawable and fills its pixels with the color.
            seekBar.ProgressDrawable.SetColorFilter(newValue, Android.Graphics.PorterDuff.Mode.SrcIn);

            LayerDrawable shadow = CreateShadow(newValue);

            seekBar.SetThumb(shadow);
            // Removing the background leaves only the track and the custom thumb drawn.
            seekBar.SetBackgroundDrawable(null);
        }

        float GetScaledSize(float size)
        {
            // Converts dp to pixels; on a screen of density 2.0, 17 dp becomes 34 px.
            return Android.App.Application.Context.Resources.DisplayMetrics.Density * size;
        }

        LayerDrawable CreateShadow(Android.Graphics.Color color)
        {
            // Radial gradient from the color at the center to white at a 21 dp radius, centered
            // slightly below the middle (0.55), giving a glow under the thumb.
            int[] gradColors = { color, Android.Graphics.Color.White };
            GradientDrawable gradient = new GradientDrawable(GradientDrawable.Orientation.TopBottom, gradColors);
            gradient.SetGradientType(GradientType.RadialGradient);
            gradient.SetGradientRadius(GetScaledSize(21.0f));
            gradient.SetGradientCenter(0.5f, 0.55f);

            int[] innerColors = { Android.Graphics.Color.ParseColor("#FFFFFF"), Android.Graphics.Color.ParseColor("#FFFFFF") };
            GradientDrawable inner = new GradientDrawable(GradientDrawable.Orientation.BlTr, innerColors);
            inner.SetShape(ShapeType.Oval);
            // White disc of 34 dp; the colored dot on top of it is half that size, 17 dp.
            inner.SetSize((int)GetScaledSize(34.0f), (int)GetScaledSize(34.0f));

            int[] colors = { color, color };
            GradientDrawable innerBlock = new GradientDrawable(GradientDrawable.Orientation.BlTr, colors);
            innerBlock.SetShape(ShapeType.Oval);
            innerBlock.SetSize((int)GetScaledSize(17.0f), (int)GetScaledSize(17.0f));

            LayerDrawable shadow = new LayerDrawable(new Drawable[] { gradient, inner, innerBlock });
            // The glow fills the whole bounds, the white disc is inset 5 dp on each side, and the
            // dot is centered at its own size.
            shadow.SetLayerInset(0, 0, 0, 0, 0);
            int sInset = (int)GetScaledSize(5);
            shadow.SetLayerInset(1, sInset, sInset, sInset, sInset);
            shadow.SetLayerGravity(2, Android.Views.GravityFlags.Center);

            return shadow;
        }
    }
}
