using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Helpers for texts, text lists and times.
    /// </summary>
    public static class StringExtensions
    {
        public static string ListToString(this List<string> values, string separator = "\n")
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// "000123" gives "123"; null stays null.
        /// </summary>
        public static string ClearLeadingZeros(this string value)
        {
            return value?.TrimStart('0');
        }

        /// <summary>
        /// For each keyword, in order, the keyword when the value starts with it (ignoring case),
        /// otherwise null; so result[i] tells whether keywords[i] matched.
        /// </summary>
        public static void ListStartsWith(this List<string> keywords, string value, out List<string> result)
        {
            result = keywords.Select(x => value != null && x != null && value.StartsWith(x, StringComparison.OrdinalIgnoreCase) ? x : null).ToList();
        }

        /// <summary>
        /// As ListStartsWith, for keywords found anywhere in the value.
        /// </summary>
        public static void ListContains(this List<string> keywords, string value, out List<string> result)
        {
            result = keywords.Select(x => value != null && x != null && value.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0 ? x : null).ToList();
        }

        /// <summary>
        /// An empty or non-numeric text gives 0.
        /// </summary>
        public static int ToInt(this string value)
        {
            int.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// "True" (any case) gives true, anything else false.
        /// </summary>
        public static bool ToBoolean(this string value)
        {
            bool.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// 10:07 to the nearest 15 minutes gives 10:00, 10:08 gives 10:15.
        /// </summary>
        public static DateTime RoundToNearest(this DateTime dateTime, TimeSpan interval)
        {
            var ticks = (dateTime.Ticks + interval.Ticks / 2) / interval.Ticks * interval.Ticks;
            return new DateTime(ticks, dateTime.Kind);
        }
    }
}
