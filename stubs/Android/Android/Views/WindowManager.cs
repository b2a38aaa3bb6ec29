// Stand-in for Mono.Android's window manager and display (Android.Views.IWindowManager, Display): the
// stand-in device's one screen, sized as its DisplayMetrics say.
using System;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Register("android/view/WindowManager", "", "Android.Views.IWindowManagerInvoker")]
    public partial interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManager Instance = new WindowManager();

        public Display DefaultDisplay { get; } = new Display();
    }

    [Register("android/view/Display", DoNotGenerateAcw = true)]
    public sealed partial class Display : Java.Lang.Object
    {
        static DisplayMetrics Metrics => Android.Content.Res.Resources.System.DisplayMetrics;

        public int Width => Metrics.WidthPixels;
        public int Height => Metrics.HeightPixels;

        /// <summary>
        /// Gives the same full-screen numbers as GetRealMetrics, while on Android GetMetrics leaves
        /// out the area taken by system decorations.
        /// </summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            Copy(outMetrics);
        }

        public void GetRealMetrics(DisplayMetrics outMetrics)
        {
            Copy(outMetrics);
        }

        static void Copy(DisplayMetrics outMetrics)
        {
            outMetrics.Density = Metrics.Density;
            outMetrics.DensityDpi = Metrics.DensityDpi;
            outMetrics.WidthPixels = Metrics.WidthPixels;
            outMetrics.HeightPixels = Metrics.HeightPixels;
            outMetrics.ScaledDensity = Metrics.ScaledDensity;
            outMetrics.Xdpi = Metrics.Xdpi;
            outMetrics.Ydpi = Metrics.Ydpi;
        }
    }
}
