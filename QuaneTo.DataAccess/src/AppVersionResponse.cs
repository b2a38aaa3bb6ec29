/*
 * Maps the android and ios version numbers to floats, and the DbUpgradeNeeded key to a flag.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class AppVersionResponse
    {

        [JsonProperty("android")]
        public float AndroidVersion { get; set; }
        [JsonProperty("ios")]
        public float IOSVersion { get; set; }
        [JsonProperty("DbUpgradeNeeded")]
        public bool IsDbUpgradeNeeded { get; set; }

    }
}
