/*
 * Holds a JSON rule of an operator, a value kept as text and a message, each read from a lowercase
 * key.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BestBeforeDateValue
    {
        [JsonProperty("operator")]
        public ConfigOperator Operator { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
