/*
 * Returns a color resource id rather than a color: color_secondary for true and color_white for
 * false. The bound view must treat the result as a resource id.
 */
using QuaneTo.Droid.Utils;
using Android.Graphics;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace QuaneTo.Droid.Converters
{
    public class BoolToIncompleteDataBackgroundColorIdConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return Resource.Color.color_secondary;
            }

            return Resource.Color.color_white;

        }
    }
}
