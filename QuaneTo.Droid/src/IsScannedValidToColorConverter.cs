/*
 * Converts a nullable scan result into a color resource id, not a color value.
 * TextViewColorIdBinding is one target that resolves such ids. True, false and null each map to
 * their own resource.
 */
using System;
using MvvmCross.Platform.Converters;
using Xamarin.Essentials;

namespace QuaneTo.Droid
{
    public class IsScannedValidToColorConverter : MvxValueConverter<Boolean?, int>
    {
        protected override int Convert(Boolean? value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           
            if (value.HasValue)
            {              
                if (value.Value)
                {
                    return Resource.Color.TextView_primaryColor;
                }
                else
                {
                    return Resource.Color.Additional4;
                }   
            }
            else 
            {                
                // An unset value, with no result either way, gets its own color, distinct from
                // both outcomes.
                return Resource.Color.Additional;
            }          
        }
    }
}
