/*
 * Maps an activity-log icon enum value to a string that names an icon, as an MvvmCross value
 * converter for data binding, checking values in turn and returning on the first match.
 */
using System;
using System.Globalization;
using QuaneTo.Core;
using MvvmCross.Platform.Converters;

namespace QuaneTo.Droid.Converters
{
    /// <summary>
    /// Only the enum-to-string direction is overridden here.
    /// </summary>
    public class ActivityLogIconConverter : MvxValueConverter<ActivityLogIconEnum, string>
    {
        /// <summary>
        /// Returns drawable resource names. Any value not listed maps to the map marker icon name.
        /// </summary>
        protected override string Convert(ActivityLogIconEnum value, Type targetType, object parameter, CultureInfo culture)
        {
            // Seven values each get their own name; the returned strings are compared nowhere in
            // this code, so they must match the target resource names exactly as written.
            if (value == ActivityLogIconEnum.PlusCircle)
            {
                return "activities_module_icon_plus";
            }
            if (value == ActivityLogIconEnum.Pen)
            {
                return "activities_module_icon_pen";
            }
            if (value == ActivityLogIconEnum.UserFriends)
            {
                return "activities_module_icon_user_friends";
            }
            if (value == ActivityLogIconEnum.Bolt)
            {
                return "activities_module_icon_bolt";
            }
            if (value == ActivityLogIconEnum.Tasks)
            {
                return "activities_module_icon_tasks";
            }
            if (value == ActivityLogIconEnum.Comment)
            {
                return "activities_module_icon_comment";
            }
            if (value == ActivityLogIconEnum.Paperclip)
            {
                return "activities_module_icon_paperclip";
            }
            else
            {
                // Also reached for undefined integers cast to the enum.
                return "activities_module_icon_map_maker";
            }
        }
    }
}
