/*
 * Maps the snake-case keys of a JSON reply onto properties. guid_auth lands in HASH, and
 * expired_date stays an unparsed string.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class FingerprintResponse
    {
        [JsonProperty("guid_auth")]
        public string HASH { get; set; }

        [JsonProperty("token")]
        public string TokenId { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expired_date")]
        public string ExpirationDate { get; set; }
    }
}
