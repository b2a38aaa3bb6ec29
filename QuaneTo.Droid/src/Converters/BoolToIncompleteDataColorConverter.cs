/*
 * For true, returns the branding's first list accent color from the resolved ViewState. If
 * resolving or converting that throws, it falls back to the color_secondary resource. False always
 * gives the color_white resource.
 */
using System;
using System.Globalization;

using QuaneTo.Droid.Utils;
using Android.Graphics;
using AndroidX.Core.Content;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    public class BoolToIncompleteDataColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                try
                {
                    // Resolved on every conversion, so a branding change shows up on the next
                    // binding update.
                    var color = Mvx.Resolve<Core.ViewState>().Branding.ListFirstAccentColor;
                    return color.GetColor();
                }
                catch (Exception)
                {
                    // ContextCompat.GetColor returns a packed ARGB int, which is wrapped into a
                    // Color.
                    return new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.color_secondary));
                }
            }

            return new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.color_white));
        }
    }
}
