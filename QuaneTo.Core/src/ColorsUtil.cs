/*
 * Maps text to a background color from a fixed nine-color palette, so equal text always gets the
 * same color. Callers share one lazily created instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MvvmCross.Platform.UI;

namespace QuaneTo.Core
{
    public class ColorsUtil
    {
		private static ColorsUtil instance;
		public static ColorsUtil Instance
		{
			get
			{
				// Created on first read; later reads return the same object.
				if (instance == null)
				{
					instance = new ColorsUtil();
				}

				return instance;
			}
		}

		List<MvxColor> backgroundColors = new List<MvxColor>() {
            HexToRGBConverter.HexToColor("#ff6d6e"),
			HexToRGBConverter.HexToColor("#ff9b2c"),
            HexToRGBConverter.HexToColor("#ffce2c"),//暖黄
            HexToRGBConverter.HexToColor("#01947c"),
            HexToRGBConverter.HexToColor("#2bd9b0"),
            HexToRGBConverter.HexToColor("#2bc8d9"),
            HexToRGBConverter.HexToColor("#4565ec"),
            HexToRGBConverter.HexToColor("#948bff"),
            HexToRGBConverter.HexToColor("#ff8bcd"),
        };
		public ColorsUtil()
		{
		}

		public MvxColor GetBackgroundColorByText(string text)
		{
            try
            {
                // Sums the UTF-16 little-endian bytes modulo the palette size. For "A", the bytes
                // are 65 and 0, and 65 % 9 = 2, which selects the third color. Empty text gives
                // index 0.
                int t = (int)Encoding.Unicode.GetBytes(text).Sum(x => x) % backgroundColors.Count;
                var color = backgroundColors.ElementAtOrDefault(t);
                return color ?? backgroundColors.FirstOrDefault();

            }
            catch (Exception)
            {
                // Null text or an overflowing sum lands here and gets the first color.
                return backgroundColors.FirstOrDefault();
            }
		}
	}
}
