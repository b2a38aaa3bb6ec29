// Stand-in for Mono.Android's Android.Util: attribute sets, display metrics, units and the log (written
// to the console).
using System;
using Android.Runtime;

namespace Android.Util
{
    [Register("android/util/AttributeSet", "", "Android.Util.IAttributeSetInvoker")]
    public partial interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        string GetAttributeValue(string namespaceURI, string name);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    [Register("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float ScaledDensity { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
    }

    public enum DisplayMetricsDensity
    {
        Low = 120,
        Medium = 160,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
        Xxxhigh = 640,
    }

    [Register("android/util/TypedValue", DoNotGenerateAcw = true)]
    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                case ComplexUnitType.Mm:
                    return value * metrics.Xdpi / 25.4f;
                // Any other unit, including an undefined value, gives the value unchanged. The
                // real ApplyDimension returns 0 for units it does not know.
                default:
                    return value;
            }
        }
    }

    [Register("android/util/Log", DoNotGenerateAcw = true)]
    public sealed partial class Log : Java.Lang.Object
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine("{0}/{1}: {2}", level, tag, msg);
            // Always 0 here. The real Log methods return the number of bytes written.
            return 0;
        }
    }
}
