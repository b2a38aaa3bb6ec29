/*
 * Maps a priority number to one of the colors listed in the parameter as comma-separated hex
 * strings. The value is used as a 1-based index into that list. A missing parameter, or any
 * exception, gives black.
 */
using QuaneTo.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class ActivityPriorityToParamColorConverter : MvxValueConverter<long, Android.Graphics.Color>
    {
        protected override Android.Graphics.Color Convert(long value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string paramStr = parameter as string;
                if (!string.IsNullOrEmpty(paramStr))
                {
                    var colors = paramStr.Split(',');
                    if (colors != null && colors.Any())
                    {
                        List<MvvmCross.Platform.UI.MvxColor> listColors = new List<MvvmCross.Platform.UI.MvxColor>();
                        foreach (var colorText in colors)
                        {
                            listColors.Add(HexToRGBConverter.HexToColor(colorText));
                        }

                        // For example, value 2 with "#FF0000,#00FF00" picks the second color. A
                        // value of 0, or one past the last color, throws, and the catch returns
                        // black.
                        var selectedColor = listColors.ToArray()[value - 1];
                        // Copies the MvxColor channels into an Android color in R, G, B, A order.
                        return new Android.Graphics.Color(selectedColor.R, selectedColor.G, selectedColor.B, selectedColor.A);
                    }
                }

                return Android.Graphics.Color.Black;
            }
            catch (Exception)
            {
                return Android.Graphics.Color.Black;
            }
        }
    }
}
