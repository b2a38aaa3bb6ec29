/*
 * Response read after an activity is created, mapping the JSON organisation and activityID values
 * onto long properties.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ActivityCreateResponse
    {
        [JsonProperty("organisation")]
        public long OrganisationId { get; set; }

        [JsonProperty("activityID")]
        public long ActivityId { get; set; }
    }
}
