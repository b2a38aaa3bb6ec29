/*
 * Shows a view only when a list of Tabs contains the tab named by the converter parameter. Every
 * other outcome yields Gone.
 */
using System;
using Android.Views;
using QuaneTo.DataAccess;
using MvvmCross.Platform.Converters;
using System.Linq;
using System.Collections.Generic;

namespace QuaneTo.Droid
{
    public class TabsToVisibilityConverter : MvxValueConverter<List<Tabs>, ViewStates>
    {
        protected override ViewStates Convert(List<Tabs> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            try
            {
                // A null or empty list, or no parameter, hides the view before any parsing.
                if (value != null && value.Any() && parameter != null)
                {
                    // Enum.Parse is case-sensitive here. A name that is not a Tabs member throws,
                    // and the catch below turns that into Gone.
                    var tab = (Tabs)Enum.Parse(typeof(Tabs), parameter.ToString());

                    if (value.Contains(tab))
                    {
                        return ViewStates.Visible;
                    }
                    else {
                        return ViewStates.Gone;
                    }
                }
                else 
                {
                    return ViewStates.Gone;
                }
            }
            catch (Exception)
            {
                return ViewStates.Gone;
            }          
        }
    }
}
