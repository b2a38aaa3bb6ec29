/*
 * Binds the JSON key enabled to a nullable flag, so a missing key leaves it null.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BooleanEnabledModel
    {
        [JsonProperty("enabled")]
        public bool? Enabled { get; set; }
    }
}
