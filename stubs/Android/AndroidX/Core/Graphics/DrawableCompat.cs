// Stand-in for AndroidX core's drawable helpers (AndroidX.Core.Graphics.Drawable).
using System;
using Android.Runtime;

namespace AndroidX.Core.Graphics.Drawable
{
    [Register("androidx/core/graphics/drawable/DrawableCompat", DoNotGenerateAcw = true)]
    public partial class DrawableCompat : Java.Lang.Object
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }

        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint)
        {
            drawable.SetTint(tint);
        }
    }
}
