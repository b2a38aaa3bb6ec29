/*
 * Days Monday to Sunday numbered 0 to 6, unlike System.DayOfWeek where Sunday is 0.
 */
namespace QuaneTo.Core.Enumeration
{
    public enum DayOfWeekEnum
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
