/*
 * Holds one product property and its value, with an optional language and a dimension name, all
 * bound from camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProductProperties
    {
        [JsonProperty(PropertyName = "property")]
        public string Property { get; set; }

        [JsonProperty(PropertyName = "propertyValue")]
        public string PropertyValue { get; set; }

        /// <summary>
        /// Nullable, so an absent language stays null.
        /// </summary>
        [JsonProperty(PropertyName = "languageCode")]
        public LanguageCode? Language { get; set; }

        [JsonProperty(PropertyName = "uniqueDimName")]
        public string UniqueDimName { get; set; }
    }
}
