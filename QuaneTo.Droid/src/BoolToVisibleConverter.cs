/*
 * Maps a bound bool to an Android view state: true gives Visible, and false hides the view in one
 * of two ways.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid
{
    public class BoolToVisibleConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            ViewStates result;
            // With no non-empty string parameter, false gives Invisible, which keeps the view's
            // layout space; any non-empty string, such as "x", gives Gone, which frees it.
            if (string.IsNullOrEmpty(parameter as string))
                result = value ? ViewStates.Visible : ViewStates.Invisible;
            else
                result = value ? ViewStates.Visible : ViewStates.Gone;
            return result;
        }
    }
}
