/*
 * Converts an MvxColor to an Android color by copying its red, green, blue and alpha channels.
 */
using MvvmCross.Platform.UI;

namespace QuaneTo.Droid.Utils
{
    public static class ColorExtension
    {
        public static Android.Graphics.Color GetColor(this MvxColor mvxColor)
        {
            return new Android.Graphics.Color(mvxColor.R, mvxColor.G, mvxColor.B, mvxColor.A);
        }
    }
}
