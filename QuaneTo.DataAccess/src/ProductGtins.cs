/*
 * Holds one GTIN, bound from the JSON key "gtin", with its level.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProductGtins
    {
        [JsonProperty(PropertyName = "gtin")]
        public string GTIN { get; set; }

        public string Level { get; set; }
    }
}
