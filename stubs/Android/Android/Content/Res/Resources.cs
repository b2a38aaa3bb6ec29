// Stand-in for Mono.Android's Android.Content.Res: the resources of the stand-in device. There are no
// compiled resource tables: values are looked up in a table the app may fill (AddValue); a value
// nobody set reads as its type's default, and strings as their id.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    [Register("android/content/res/Configuration", DoNotGenerateAcw = true)]
    public sealed partial class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public int ScreenWidthDp { get; set; }
        public int ScreenHeightDp { get; set; }
        public int SmallestScreenWidthDp { get; set; }
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
    }

    [Register("android/content/res/Resources", DoNotGenerateAcw = true)]
    public partial class Resources : Java.Lang.Object
    {
        static readonly Resources system = new Resources();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Resources()
        {
            DisplayMetrics = new DisplayMetrics { Density = 2f, DensityDpi = DisplayMetricsDensity.Xhigh, WidthPixels = 720, HeightPixels = 1280, ScaledDensity = 2f, Xdpi = 320f, Ydpi = 320f };
            Configuration = new Configuration
            {
                ScreenWidthDp = (int)(DisplayMetrics.WidthPixels / DisplayMetrics.Density),
                ScreenHeightDp = (int)(DisplayMetrics.HeightPixels / DisplayMetrics.Density),
                SmallestScreenWidthDp = (int)(DisplayMetrics.WidthPixels / DisplayMetrics.Density),
            };
        }

        public static Resources System => system;

        public DisplayMetrics DisplayMetrics { get; }
        public Configuration Configuration { get; }

        /// <summary>Sets the value a resource id reads as (what the app's compiled resources would hold).</summary>
        public void AddValue(int id, object value)
        {
            lock (values)
            {
                values[id] = value;
            }
        }

        T Read<T>(int id, T defaultValue)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(id, out value) && value is T typed ? typed : defaultValue;
            }
        }

        public bool GetBoolean(int id) => Read(id, false);
        public int GetInteger(int id) => Read(id, 0);
        public float GetDimension(int id) => Read(id, 0f);
        /// <summary>
        /// Truncates, where Android rounds and raises a nonzero size below one to one pixel: 2.6
        /// gives 2 here and 3 on Android, 0.3 gives 0 here and 1 there.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)GetDimension(id);
        public int GetColor(int id) => Read(id, 0);
        /// <summary>
        /// The theme is ignored, where Android resolves themed colour lists with it.
        /// </summary>
        public int GetColor(int id, Theme theme) => GetColor(id);
        public string GetString(int id) => Read<string>(id, null) ?? id.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        public string[] GetStringArray(int id) => Read(id, new string[0]);

        [Register("android/content/res/Resources$Theme", DoNotGenerateAcw = true)]
        public partial class Theme : Java.Lang.Object
        {
        }
    }
}
