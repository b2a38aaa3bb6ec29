/*
 * Carries a nullable numeric ID plus a definition and a name, each bound by Newtonsoft.Json to a
 * JSON key of the same name.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BaseIdentity
    {
        [JsonProperty(PropertyName = "ID")]
        public long? ID { get; set; }

        [JsonProperty(PropertyName = "Definition")]
        public string Definition { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
    }
}
