/*
 * JSON shape pairing a CustomFiles object with an organisation string.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class SharedResponse
    {
        [JsonProperty("customFiles")]
        public CustomFiles CustomFiles { get; set; }
        [JsonProperty("organisation")]
        public string Organisation { get; set; }
    }
}
