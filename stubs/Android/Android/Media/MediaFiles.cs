// Stand-in for Mono.Android's media file helpers (Android.Media.ExifInterface, ThumbnailUtils): the
// orientation a camera wrote into a JPEG's Exif data is read from the file; the stand-in device
// decodes no video, so a video thumbnail is null, as Android answers for a file it cannot decode.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2,
        MicroKind = 3,
    }

    [Register("android/media/ExifInterface", DoNotGenerateAcw = true)]
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        /// <summary>
        /// Only the orientation is read into this map, so any other tag gives defaultValue here,
        /// unlike Android, which reads every Exif tag.
        /// </summary>
        readonly Dictionary<string, int> attributes = new Dictionary<string, int>();

        public ExifInterface(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                throw new Java.IO.IOException(filename + ": no such file");
            }
            var orientation = ReadOrientation(System.IO.File.ReadAllBytes(filename));
            if (orientation.HasValue)
            {
                attributes[TagOrientation] = orientation.Value;
            }
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            int value;
            return attributes.TryGetValue(tag, out value) ? value : defaultValue;
        }

        /// <summary>Tag 0x0112 of the first image directory in the JPEG's APP1 "Exif" segment.</summary>
        static int? ReadOrientation(byte[] jpeg)
        {
            try
            {
                // Only JPEG data is read in this stub. Android's ExifInterface also reads other
                // image formats, such as raw camera files.
                if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
                {
                    return null;
                }
                var position = 2;
                while (position + 4 <= jpeg.Length && jpeg[position] == 0xFF && jpeg[position + 1] != 0xDA)
                {
                    var length = (jpeg[position + 2] << 8) | jpeg[position + 3];
                    if (jpeg[position + 1] == 0xE1 && Encoding.ASCII.GetString(jpeg, position + 4, 4) == "Exif")
                    {
                        var tiff = position + 10;
                        var littleEndian = jpeg[tiff] == (byte)'I';
                        Func<int, int> u16 = at => littleEndian ? jpeg[at] | (jpeg[at + 1] << 8) : (jpeg[at] << 8) | jpeg[at + 1];
                        Func<int, int> u32 = at => littleEndian ? u16(at) | (u16(at + 2) << 16) : (u16(at) << 16) | u16(at + 2);
                        var directory = tiff + u32(tiff + 4);
                        for (var entry = 0; entry < u16(directory); entry++)
                        {
                            var at = directory + 2 + entry * 12;
                            if (u16(at) == 0x0112)
                            {
                                return u16(at + 8);
                            }
                        }
                        return null;
                    }
                    position += 2 + length;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            return null;
        }
    }

    [Register("android/media/ThumbnailUtils", DoNotGenerateAcw = true)]
    public partial class ThumbnailUtils : Java.Lang.Object
    {
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, ThumbnailKind kind)
        {
            return null;
        }
    }
}
