/*
 * Returns Gone for a null value and Visible otherwise. Any non-empty string parameter swaps them,
 * so null becomes Visible. A parameter that is not a string counts as none.
 */
using System;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class NullToVisibilityConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (string.IsNullOrEmpty(parameter as string))
            {
                return value == null ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                return value == null ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
