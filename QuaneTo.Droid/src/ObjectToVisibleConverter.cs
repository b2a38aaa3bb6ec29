/*
 * Shows a view only when the bound object's runtime type name contains the string given as the
 * converter parameter.
 */
using System;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid
{
    public class ObjectToVisibleConverter : MvxValueConverter
    {    
        public override object Convert(object value,  Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var viewModelName = parameter.ToString();
            
            // Type.ToString gives the namespace-qualified name and the match is a substring test.
            // For example, the parameter "Detail" also matches a type named DetailListViewModel.
            // Both value and parameter must be non-null.
            if (value.GetType().ToString().Contains(viewModelName))
            {
                return ViewStates.Visible;
            }
            else 
            { 
                return ViewStates.Gone;
            }
        }        
    }
}
