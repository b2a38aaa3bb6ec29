// Stand-in for MvvmCross 5's colour type (MvvmCross.Platform.UI).
namespace MvvmCross.Platform.UI
{
    public class MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha = 255)
        {
            R = (byte)red;
            G = (byte)green;
            B = (byte)blue;
            A = (byte)alpha;
        }

        public MvxColor(int argb)
            : this((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF)
        {
        }

        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
        public byte A { get; private set; }

        public int ARGB
        {
            get { return (A << 24) | (R << 16) | (G << 8) | B; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as MvxColor;
            return other != null && other.ARGB == ARGB;
        }

        public override int GetHashCode()
        {
            return ARGB;
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class MvxColors
    {
        public static readonly MvxColor Black = new MvxColor(0, 0, 0);
        public static readonly MvxColor White = new MvxColor(255, 255, 255);
        public static readonly MvxColor Transparent = new MvxColor(0, 0, 0, 0);
    }
}
