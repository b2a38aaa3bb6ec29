/*
 * Chooses text from the parameter written as "trueText,falseText". Without a non-empty string
 * parameter it returns null.
 */
using System;
using System.Globalization;

using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class BoolToParamConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            string paramStr = parameter as string;
            if(!string.IsNullOrEmpty(paramStr))
            {
                var arr = paramStr.Split(',');
                // Parts after the second are ignored. For example, false with "Yes,No,Maybe"
                // returns "No".
                if (arr.Length >= 2)
                {
                    if (value == false)
                        return arr[1];
                    else
                        return arr[0];
                }
                else if (arr.Length == 1)
                {
                    return arr[0];
                }

                return null;
            }

            return null;
        }
    }
}
