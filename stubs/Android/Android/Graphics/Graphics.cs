// Stand-in for Mono.Android's Android.Graphics: colours (real ARGB arithmetic), typefaces and paint
// flags; Canvas and Paint exist for drawing code but nothing is rendered.
using System;
using System.Globalization;
using Android.Runtime;

namespace Android.Graphics
{
    public partial struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 255, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Gray => new Color(136, 136, 136);
        public static Color LightGray => new Color(204, 204, 204);
        public static Color DarkGray => new Color(68, 68, 68);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Orange => new Color(255, 165, 0);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;

        /// <summary>Reads "#RRGGBB" or "#AARRGGBB" (and a few colour names) as Android does.</summary>
        public static Color ParseColor(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString) && colorString[0] == '#')
            {
                var digits = colorString.Substring(1);
                long value;
                if ((digits.Length == 6 || digits.Length == 8)
                    && long.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    if (digits.Length == 6)
                    {
                        value |= 0xff000000;
                    }
                    return new Color(unchecked((int)value));
                }
            }
            else if (colorString != null)
            {
                // Only these names are known in this stub. Android also accepts others, such as
                // cyan, magenta, lightgray and darkgray, which throw here.
                switch (colorString.ToLowerInvariant())
                {
                    case "black": return Black;
                    case "white": return White;
                    case "red": return Red;
                    case "green": return Green;
                    case "blue": return Blue;
                    case "gray": case "grey": return Gray;
                    case "yellow": return Yellow;
                    case "transparent": return Transparent;
                }
            }
            throw new ArgumentException("Unknown color");
        }

        public static implicit operator int(Color color) => color.argb;

        public bool Equals(Color other) => argb == other.argb;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8", CultureInfo.InvariantCulture);
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    [Register("android/graphics/Typeface", DoNotGenerateAcw = true)]
    public partial class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface(TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface(TypefaceStyle.Bold);

        Typeface(TypefaceStyle style)
        {
            Style = style;
        }

        public TypefaceStyle Style { get; }
        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
        public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;

        /// <summary>
        /// The family is ignored in this stub, so the result carries only the style. Android
        /// derives the typeface from the family.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            return new Typeface(style);
        }

        public static Typeface DefaultFromStyle(TypefaceStyle style)
        {
            return new Typeface(style);
        }
    }

    [Register("android/graphics/Paint", DoNotGenerateAcw = true)]
    public partial class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public PaintFlags Flags { get; set; }
        public Xfermode Xfermode { get; private set; }

        public Xfermode SetXfermode(Xfermode xfermode)
        {
            Xfermode = xfermode;
            return xfermode;
        }
        public Color Color { get; set; }
        public float TextSize { get; set; }
        /// <summary>
        /// This is kept apart from Flags in this stub. On Android, setting anti-aliasing sets the
        /// AntiAlias bit of the flags.
        /// </summary>
        public bool AntiAlias { get; set; }
    }

    [Register("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public partial class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        protected Canvas(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Any bitmap is taken here, while Android throws IllegalStateException for an immutable
        /// one.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public Bitmap Bitmap { get; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// The draw calls leave the bitmap unchanged in this stub, unlike Android, which paints
        /// into it.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }
    }

    [Register("android/graphics/Xfermode", DoNotGenerateAcw = true)]
    public partial class Xfermode : Java.Lang.Object
    {
    }

    [Register("android/graphics/PorterDuffXfermode", DoNotGenerateAcw = true)]
    public partial class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
            Mode = mode;
        }

        public PorterDuff.Mode Mode { get; }
    }
}
