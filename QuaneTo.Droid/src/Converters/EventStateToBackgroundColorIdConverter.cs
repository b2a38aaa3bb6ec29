/*
 * Maps an event state to a color resource id rather than a color. Position gives plum red,
 * Document gives peach orange, and any other state gives iris.
 */
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using Android.Graphics;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace QuaneTo.Droid.Converters
{
    public class EventStateToBackgroundColorIdConverter : MvxValueConverter<EventItemStateEnum, int>
    {
        protected override int Convert(EventItemStateEnum value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == EventItemStateEnum.Position)
            {
                return Resource.Color.color_plum_red;
            }

            if (value == EventItemStateEnum.Document)
            {
                return Resource.Color.color_peach_orange;
            }

            // The fallback for every state other than Position and Document, including any that
            // may be added to the enum.
            return Resource.Color.color_iris;
        }
    }
}
