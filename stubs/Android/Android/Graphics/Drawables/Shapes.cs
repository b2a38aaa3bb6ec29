// Stand-in for Mono.Android's drawable shapes (Android.Graphics.Drawables.Shapes).
using System;
using Android.Runtime;

namespace Android.Graphics.Drawables.Shapes
{
    [Register("android/graphics/drawable/shapes/Shape", DoNotGenerateAcw = true)]
    public abstract partial class Shape : Java.Lang.Object
    {
    }

    [Register("android/graphics/drawable/shapes/RoundRectShape", DoNotGenerateAcw = true)]
    public partial class RoundRectShape : Shape
    {
        /// <summary>
        /// Inset and innerRadii are ignored here, unlike Android, which cuts an inner hole.
        /// </summary>
        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
        {
            OuterRadii = outerRadii;
        }

        public float[] OuterRadii { get; }
    }
}
