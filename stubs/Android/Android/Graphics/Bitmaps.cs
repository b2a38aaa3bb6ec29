// Stand-in for Mono.Android's bitmaps and geometry (Android.Graphics): a bitmap keeps its size and
// pixels in memory; rectangles do their arithmetic.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    [Register("android/graphics/Bitmap", DoNotGenerateAcw = true)]
    public sealed partial class Bitmap : Java.Lang.Object
    {
        readonly int[] pixels;

        Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            BitmapConfig = config;
            // A zero or negative size gives an empty bitmap, where Android throws
            // IllegalArgumentException.
            pixels = new int[Math.Max(0, width) * Math.Max(0, height)];
        }

        public int Width { get; }
        public int Height { get; }
        public Config BitmapConfig { get; }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, config);
        }

        /// <summary>The bitmap resized to the given size (nearest pixel).</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // filter is ignored and the nearest pixel is always taken, where Android smooths with
            // bilinear filtering when filter is true.
            var scaled = new Bitmap(dstWidth, dstHeight, src.BitmapConfig);
            for (int y = 0; y < dstHeight; y++)
            {
                for (int x = 0; x < dstWidth; x++)
                {
                    scaled.SetPixel(x, y, src.GetPixel(x * src.Width / Math.Max(1, dstWidth), y * src.Height / Math.Max(1, dstHeight)));
                }
            }
            return scaled;
        }

        /// <summary>
        /// No bounds check: an x at or past Width reads from the next row, where Android throws for
        /// any point outside the bitmap.
        /// </summary>
        public int GetPixel(int x, int y) => pixels[y * Width + x];

        public void SetPixel(int x, int y, int color) => pixels[y * Width + x] = color;

        /// <summary>
        /// Only sets the flag and the pixels stay usable, where Android frees them and throws on
        /// later pixel access.
        /// </summary>
        public void Recycle()
        {
            IsRecycled = true;
        }

        [Register("android/graphics/Bitmap$Config", DoNotGenerateAcw = true)]
        public sealed partial class Config : Java.Lang.Enum
        {
            Config(string name) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                Name = name;
            }

            public string Name { get; }

            public static Config Argb8888 { get; } = new Config("ARGB_8888");
            public static Config Rgb565 { get; } = new Config("RGB_565");
            public static Config Alpha8 { get; } = new Config("ALPHA_8");

            public override string ToString() => Name;
        }
    }

    [Register("android/graphics/Rect", DoNotGenerateAcw = true)]
    public sealed partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
    }

    [Register("android/graphics/RectF", DoNotGenerateAcw = true)]
    public partial class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    [Register("android/graphics/PorterDuff", DoNotGenerateAcw = true)]
    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear,
            Src,
            Dst,
            SrcOver,
            DstOver,
            SrcIn,
            DstIn,
            SrcOut,
            DstOut,
            SrcAtop,
            DstAtop,
            Xor,
            Darken,
            Lighten,
            Multiply,
            Screen,
            Add,
            Overlay,
        }
    }
}
