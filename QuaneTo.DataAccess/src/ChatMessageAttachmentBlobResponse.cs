/*
 * Carries a single string from a JSON reply in Token.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ChatMessageAttachmentBlobResponse
    {
        [JsonProperty("organisation")]
        public string Token { get; set; }
    }
}
