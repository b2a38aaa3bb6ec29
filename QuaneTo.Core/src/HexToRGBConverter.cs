using System;
using System.Globalization;
using MvvmCross.Platform.UI;

namespace QuaneTo.Core
{
    /// <summary>
    /// Turns the colour texts of the branding and the converters ("#RRGGBB" or "#AARRGGBB", the
    /// '#' optional) into colours.
    /// </summary>
    public static class HexToRGBConverter
    {
        /// <summary>
        /// Returns null for a missing or malformed text, so callers fall back to their default
        /// colour.
        /// </summary>
        public static MvxColor HexToColor(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex))
            {
                return null;
            }

            var digits = hex.Trim().TrimStart('#');
            uint value;
            if ((digits.Length != 6 && digits.Length != 8) || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return null;
            }

            // Six digits carry no alpha, so the colour is opaque.
            var alpha = digits.Length == 8 ? (int)(value >> 24) & 0xFF : 255;
            return new MvxColor((int)(value >> 16) & 0xFF, (int)(value >> 8) & 0xFF, (int)value & 0xFF, alpha);
        }
    }
}
