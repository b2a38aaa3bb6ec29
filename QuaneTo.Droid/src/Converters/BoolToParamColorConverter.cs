/*
 * Picks one of two hex colors given in the parameter as "trueColor,falseColor". The first is used
 * for true and the second for false. A missing parameter, or any count of parts other than two,
 * gives black.
 */
using System;
using System.Globalization;
using QuaneTo.Core;
using Android.Graphics;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class BoolToParamColorConverter : MvxValueConverter<bool, Android.Graphics.Color>
    {
        protected override Android.Graphics.Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var paramStr = parameter as string;
            if (!string.IsNullOrEmpty(paramStr))
            {
                var arr = paramStr.Split(',');
                if (arr.Length == 2)
                {
                    // Both colors are parsed before the choice is made. For example, true with
                    // "#FFFFFF,#000000" returns white.
                    var firstColor = HexToRGBConverter.HexToColor(arr[0]);
                    var secondColor = HexToRGBConverter.HexToColor(arr[1]);
                    if (value)
                    {
                        // Channels are copied into the Android color in R, G, B, A order.
                        return new Android.Graphics.Color(firstColor.R, firstColor.G, firstColor.B, firstColor.A);
                    }

                    return new Android.Graphics.Color(secondColor.R, secondColor.G, secondColor.B, secondColor.A);
                }
            }

            return Android.Graphics.Color.Black;
        }
    }
}
