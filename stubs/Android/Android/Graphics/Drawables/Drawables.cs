// Stand-in for Mono.Android's Android.Graphics.Drawables: drawables keep their colour and state, with
// nothing drawn.
using System;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    [Register("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract partial class Drawable : Java.Lang.Object
    {
        protected Drawable()
        {
        }

        protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Alpha { get; set; } = 255;
        public Color? TintColor { get; private set; }

        public Color? ColorFilter { get; private set; }

        /// <summary>
        /// The mode is dropped and only the colour kept, where Android blends with the colour by
        /// that mode.
        /// </summary>
        public void SetColorFilter(int color, PorterDuff.Mode mode)
        {
            ColorFilter = new Color(color);
        }

        public virtual void SetTint(int tintColor)
        {
            TintColor = new Color(tintColor);
        }
    }

    [Register("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
