/*
 * Identifies an owning user by a nullable numeric id and a name, bound from the JSON keys "UserID"
 * and "UserName".
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class OwnerIdentity
    {
        [JsonProperty(PropertyName = "UserID")]
        public long? UserID { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }
    }
}
