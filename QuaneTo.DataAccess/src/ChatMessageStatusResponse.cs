/*
 * Describes one status from a JSON reply, mapping CaseStatusId to ID, CaseStatusGroup to
 * StatusGroup and Organisation to OrganisationID. It renders as its StatusDefinition.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ChatMessageStatusResponse
    {
        [JsonProperty("CaseStatusId")]
        public long? ID { get; set; }

        [JsonProperty("CaseStatusGroup")]
        public BaseIdentity StatusGroup { get; set; }

        [JsonProperty("EmailNotification")]
        public bool EmailNotification { get; set; }

        [JsonProperty("GroupName")]
        public string GroupName { get; set; }

        [JsonProperty("Organisation")]
        public long? OrganisationID { get; set; }

        [JsonProperty("SortOrder")]
        public long? SortOrder { get; set; }

        /// <summary>
        /// Non-nullable, so a missing Status or EmailNotification reads as false.
        /// </summary>
        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("StatusDefinition")]
        public string StatusDefinition { get; set; }

        [JsonProperty("StatusDescription")]
        public string StatusDescription { get; set; }

        [JsonProperty("UserID")]
        public long? UserID { get; set; }

        public override string ToString()
        {
            return StatusDefinition;
        }
    }
}
