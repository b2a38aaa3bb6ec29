/*
 * Holds the organisation and shared entries of a JSON customFiles object, each as a string.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class CustomFiles
    {
        [JsonProperty("organisation")]
        public string Organisation { get; set; }
        [JsonProperty("shared")]
        public string Shared { get; set; }
    }
}
