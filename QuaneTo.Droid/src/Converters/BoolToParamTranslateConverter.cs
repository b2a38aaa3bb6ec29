/*
 * Chooses a translation key from the parameter "trueKey,falseKey" and returns the translate
 * plugin's text for it. If the plugin resolves to null, the raw key is returned instead. Without a
 * non-empty string parameter it returns null.
 */
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace QuaneTo.Droid.Converters
{
    public class BoolToParamTranslateConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            string paramStr = parameter as string;
            if (!string.IsNullOrEmpty(paramStr))
            {
                var arr = paramStr.Split(',');
                // Parts after the second are ignored. For example, false with "Open,Closed"
                // returns GetText("Closed").
                if (arr.Length >= 2)
                {
                    var translateService = Mvx.Resolve<ITranslatePlugin>();
                    if (translateService != null)
                    {
                        if (value == false)
                            return translateService.GetText(arr[1]);
                        else
                            return translateService.GetText(arr[0]);
                    }
                    else
                    {
                        if (value == false)
                            return arr[1];
                        else
                            return arr[0];
                    }
                }
                else if (arr.Length == 1)
                {

                    // The plugin is resolved again on each call rather than being stored in a
                    // field.
                    var translateService = Mvx.Resolve<ITranslatePlugin>();
                    if (translateService != null)
                        return translateService.GetText(arr[0]);
                    else
                        return arr[0];
                }

                return null;
            }

            return null;
        }
    }
}
