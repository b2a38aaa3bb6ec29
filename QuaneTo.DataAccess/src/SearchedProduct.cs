/*
 * Holds a product found by a search, with its GTINs and property rows, and offers lookups that
 * turn those arrays into a display string or single values.
 */
using System.Linq;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class SearchedProduct
    {
        [JsonProperty(PropertyName = "gtins")]
        public ProductGtins[] GTINs { get; set; }

        [JsonProperty(PropertyName = "properties")]
        public ProductProperties[] Properties { get; set; }

        [JsonProperty(PropertyName = "tradeItemId")]
        public string TradeItemId { get; set; }

        [JsonProperty(PropertyName = "organisation")]
        public long Organisation { get; set; }

        /// <summary>
        /// Joins all GTIN values with ", ", so "1" and "2" give "1, 2"; returns null when the array
        /// is null or empty.
        /// </summary>
        public string GtinsToString()
        {
            if (GTINs != null)
            {
                var gtins = GTINs.Select(x => x.GTIN);
                if (gtins != null && gtins.Any())
                {
                    return string.Join(", ", gtins);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the value of the first property whose Property equals name exactly; null when
        /// none matches, which looks the same as a match whose value is null.
        /// </summary>
        public string GetPropertyByName(string name)
        {
            if (Properties != null)
            {
                var property = Properties.FirstOrDefault(x => x.Property == name);
                if (property != null)
                {
                    return property.PropertyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetPropertyByName, but matched on UniqueDimName.
        /// </summary>
        public string GetPropertyByDimName(string dimName)
        {
            if (Properties != null)
            {
                var property = Properties.FirstOrDefault(x => x.UniqueDimName == dimName);
                if (property != null)
                {
                    return property.PropertyValue;
                }
            }
            return null;
        }
    }
}
