/*
 * Returns true when the value is null and false otherwise. Any non-empty string parameter inverts
 * the result; a parameter that is not a string counts as absent.
 */
using System;
using System.Globalization;

using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class NullToBoolConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(parameter as string))
            {
                return value == null ? true : false;
            }
            else
            {
                return value == null ? false : true;
            }
        }
    }
}
