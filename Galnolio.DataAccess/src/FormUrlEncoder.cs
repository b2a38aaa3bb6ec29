using System.Collections.Generic;

namespace Galnolio.DataAccess
{
    public class FormUrlEncoder
    {
        /// <summary>
        /// Keys and values are joined as they are, without escaping; {a=1, b=2} gives
        /// "a=1&amp;b=2".
        /// </summary>
        public static string Encode(Dictionary<string, string> parameters)
        {
            // Null or empty input gives an empty string rather than throwing.
            if (parameters == null || parameters.Count <= 0)
                return string.Empty;

            var values = new string[parameters.Count];

            var count = 0;

            foreach (var pair in parameters)
            {
                values[count] = $"{pair.Key}={pair.Value}";
                count++;
            }

            return string.Join("&", values);
        }
    }
}
