/*
 * Without a parameter, returns true for a non-empty string and false for null or "". Any non-empty
 * string parameter inverts this: "" with parameter "x" gives true.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace QuaneTo.Droid.Converters
{
    public class EmptyStringToBoolConventer : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that is not a string counts as no parameter.
            if (string.IsNullOrEmpty(parameter as string))
            {
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }

                return true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
