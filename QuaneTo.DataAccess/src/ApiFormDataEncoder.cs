/*
 * Turns a string dictionary into either an indented JSON object for request bodies or a query
 * string for URLs. ApiRequest.GetResponse uses EncodeBody with ContentType for POST, PUT and
 * PATCH, and EncodeParameters for other methods. Null or empty input gives an empty string in both
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ApiFormDataEncoder
    {
        public string ContentType => "application/json";

        public string EncodeBody(Dictionary<string ,string> parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                // For example, {a:"1"} becomes an indented object with "a": "1". Every value stays
                // a JSON string, so numbers and bools arrive quoted.
                return JsonConvert.SerializeObject(parameters, Formatting.Indented);
            }

            return string.Empty;
        }

        /// <summary>
        /// Joins pairs as key=value with "&amp;", for example {a:1, b:2} gives "a=1&amp;b=2"; values
        /// are URL-encoded, keys are not.
        /// </summary>
        public string EncodeParameters(Dictionary<string, string> parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                var arrayOfParams = new string[parameters.Count];

                int i = 0;
                foreach (var item in parameters)
                {
					// A null value becomes an empty string, so {a:null} gives "a=". Pairs come out
					// in the dictionary's enumeration order.
					arrayOfParams[i] = $"{item.Key}={Uri.EscapeDataString(item.Value ?? string.Empty)}";
                    i++;
                }

                return string.Join("&", arrayOfParams);
            }

            return string.Empty;
        }
    }
}
