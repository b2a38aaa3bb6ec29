/*
 * Hides the view with Gone when the bound string is null or empty, and shows it otherwise. Gone
 * also frees the view's space in the layout.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class EmptyStringToGoneConverter : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
            {
                return ViewStates.Gone;
            }

            return ViewStates.Visible;
        }
    }
}
