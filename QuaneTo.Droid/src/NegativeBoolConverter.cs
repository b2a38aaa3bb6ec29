/*
 * Inverts a bound bool for MvvmCross bindings, so true becomes false and false becomes true; the
 * parameter and culture are ignored.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid
{
    public class NegativeBoolConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
