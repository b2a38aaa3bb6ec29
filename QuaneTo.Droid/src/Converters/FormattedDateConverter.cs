/*
 * Formats the date using the parameter as a .NET format string, for example "dd.MM.yyyy". A null
 * or non-string parameter falls back to the default ToString. Both paths use the current culture,
 * not the culture argument.
 */
using System;
using System.Globalization;

using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class FormattedDateConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                string format = parameter as string;
                if(format != null)
                    return value.ToString(format);
            }

            return value.ToString();
        }
    }
}
