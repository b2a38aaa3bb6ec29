/*
 * Holds one chat message category as bound from JSON, where several properties read keys that
 * differ from their own names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ChatMessageCategory
    {
        [JsonProperty(PropertyName = "CategoryID")]
        public int? ID { get; set; }

        [JsonProperty(PropertyName = "_Type")]
        public string CategoryType { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Reads the JSON key "Note", not "Value".
        /// </summary>
        [JsonProperty(PropertyName = "Note")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "DimID")]
        public string DimID { get; set; }

        [JsonProperty(PropertyName = "DimName")]
        public string DimName { get; set; }

        /// <summary>
        /// Each array element maps string keys to GridContent entries.
        /// </summary>
        [JsonProperty(PropertyName = "GridContent")]
        public Dictionary<string, GridContent>[] GridContent { get; set; }
    }
}
