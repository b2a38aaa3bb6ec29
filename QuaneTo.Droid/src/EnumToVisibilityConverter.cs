/*
 * Value converter that shows a view only when the bound integer equals the number given as the
 * converter parameter.
 */
using System;
using Android.Views;
using MvvmCross.Platform.Converters;
using DAModels = QuaneTo.DataAccess.Models;

namespace QuaneTo.Droid
{
    public class EnumToVisibilityConverter : MvxValueConverter<int, ViewStates>
    {
        protected override ViewStates Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A missing or non-numeric parameter makes Parse throw, and the catch then hides
                // the view. For value 2, parameter "2" gives Visible and parameter "3" gives Gone.
                int enumValue = Int32.Parse(parameter as string);
                if (value == enumValue) return ViewStates.Visible;
                else return ViewStates.Gone;
            }
            catch (Exception)
            {
                return ViewStates.Gone;
            }
        }
    }
}
