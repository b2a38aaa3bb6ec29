/*
 * Carries the domain and connection strings read from a JSON reply.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class AdDomainResponse
    {

        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("connection")]
        public string Connection { get; set; }

    }
}
