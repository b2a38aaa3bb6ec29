/*
 * JSON model holding one flag read from the "registered" key.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class UserMetadata
    {
        [JsonProperty("registered")]
        public bool Registered { get; set; }
    }
}
