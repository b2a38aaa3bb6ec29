/*
 * Turns a DayOfWeekEnum into an uppercase short day name in the current culture, with dots
 * removed, falling back to the enum name's first three letters if that throws.
 */
using System;

namespace QuaneTo.Core.Enumeration
{
    public static class DayOfWeekEnumExtension
    {
        public static string GetShortDayName(this DayOfWeekEnum dayOfWeek)
        {
            try
            {
                // Offset to this week's Monday: a Wednesday (3) gives -2, while a Sunday (0) gives
                // +1, the following Monday; the enum value is then added to it.
                int dayDifference = ((int)DateTime.Now.DayOfWeek - 1) * -1;
                DateTime monday = DateTime.Now.AddDays(dayDifference);
                DateTime dayToGet = monday.AddDays((int)dayOfWeek);
                return dayToGet.ToString("ddd").ToUpper().Replace(".", string.Empty);
            }
            catch
            {
                return dayOfWeek.ToString().ToUpper().Substring(0, 3);
            }
        }
    }
}
