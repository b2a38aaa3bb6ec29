/*
 * Builds a form-urlencoded body string from name/value pairs, matching the Form content type.
 */
using System.Collections.Generic;
using System.Net;

namespace Galnolio.DataAccess
{
    public class FormUrlEncoder
    {
        /// <summary>
        /// Keys and values are form-escaped and joined; {a=1, b=x&amp;y} gives
        /// "a=1&amp;b=x%26y".
        /// </summary>
        public static string Encode(Dictionary<string, string> parameters)
        {
            // A null or empty dictionary yields an empty string rather than an exception.
            if (parameters == null || parameters.Count <= 0)
                return string.Empty;

            var values = new string[parameters.Count];

            var count = 0;

            // Pairs appear in dictionary enumeration order; count fills the array slot by slot.
            foreach (var pair in parameters)
            {
                values[count] = $"{WebUtility.UrlEncode(pair.Key)}={WebUtility.UrlEncode(pair.Value)}";

                count++;
            }

            return string.Join("&", values);
        }
    }
}
