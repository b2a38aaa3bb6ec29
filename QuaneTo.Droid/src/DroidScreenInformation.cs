using Android.App;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Screen width in density-independent pixels, the unit a web view lays out HTML in.
    /// </summary>
    public class DroidScreenInformation : IScreenInformation
    {
        public int ScreenWidth
        {
            get
            {
                var metrics = Application.Context.Resources.DisplayMetrics;
                return (int)(metrics.WidthPixels / metrics.Density);
            }
        }
    }
}
