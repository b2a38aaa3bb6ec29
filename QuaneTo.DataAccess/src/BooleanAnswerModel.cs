/*
 * Binds the JSON key answer to a nullable flag, so a missing key stays null.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class BooleanAnswerModel
    {
        [JsonProperty("answer")]
        public bool? Answer { get; set; }
    }
}
