/*
 * Pairs a price amount with a CurrencyType bound from the JSON key "CurrencyCode".
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProductPrice
    {
        [JsonProperty(PropertyName = "CurrencyCode")]
        public CurrencyType Currency { get; set; }

        public double PriceAmount { get; set; }
    }
}
