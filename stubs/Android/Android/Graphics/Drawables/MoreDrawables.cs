// Stand-in for Mono.Android's composed drawables (Android.Graphics.Drawables): gradients, layers and
// bitmaps keep what they are given; nothing is drawn.
using System;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }

    [Register("android/graphics/drawable/GradientDrawable", DoNotGenerateAcw = true)]
    public partial class GradientDrawable : Drawable
    {
        public GradientDrawable()
        {
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        public Orientation GradientOrientation { get; set; }
        public int[] Colors { get; private set; }
        public Color Color { get; private set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public ShapeType Shape { get; private set; }
        public int GradientType { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public void SetColor(int argb) => Color = new Color(argb);
        public void SetColors(int[] colors) => Colors = colors;
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetGradientType(int gradientType) => GradientType = gradientType;
        /// <summary>
        /// The centre is dropped in this stub, unlike Android, which keeps it for radial and sweep
        /// gradients.
        /// </summary>
        public void SetGradientCenter(float x, float y) { }
        public void SetGradientRadius(float gradientRadius) => GradientRadius = gradientRadius;
        public float GradientRadius { get; private set; }
        public void SetSize(int width, int height) { Width = width; Height = height; }

        public void SetStroke(int width, int color)
        {
            StrokeWidth = width;
            StrokeColor = new Color(color);
        }

        public enum Orientation
        {
            TopBottom,
            TrBl,
            RightLeft,
            BrTl,
            BottomTop,
            BlTr,
            LeftRight,
            TlBr,
        }
    }

    [Register("android/graphics/drawable/LayerDrawable", DoNotGenerateAcw = true)]
    public partial class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers)
        {
            Layers = layers;
        }

        public Drawable[] Layers { get; }
        public int NumberOfLayers => Layers.Length;

        public Drawable GetDrawable(int index) => Layers[index];

        /// <summary>
        /// Layer insets and gravity are not kept in this stub, while Android uses them to place
        /// each layer within the bounds.
        /// </summary>
        public void SetLayerInset(int index, int l, int t, int r, int b)
        {
        }

        public void SetLayerGravity(int index, Android.Views.GravityFlags gravity)
        {
        }
    }

    [Register("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
