/*
 * Reads a JSON orderTypes array into Results, where each entry gives a name code, a name and
 * whether it is the default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class OrderType
    {
        [JsonProperty("nameCode")]
        public string NameCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }
    }

    public class OrderTypes
    {
        [JsonProperty("orderTypes")]
        public List<OrderType> Results { get; set; }
    }
}
