/*
 * JSON model pairing an ID, read from the "ID" key, with a text value.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class SharedCategoryModel 
    {
        [JsonProperty("ID")]
        public long Id { get; set; }

        public string Value { get; set; }
    }
}
