/*
 * Holds one log entry of a chat message as bound from JSON: group, user and status references,
 * case and log ids, dates, the log note and user, and an attachment.
 */
using System;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ChatMessageLog
    {
        /// <summary>
        /// Group, user and status references arrive as nested objects with ID, Definition and Name.
        /// </summary>
        [JsonProperty(PropertyName = "AssignedGroup")]
        public BaseIdentity AssignedGroup { get; set; }

        [JsonProperty(PropertyName = "AssignedUser")]
        public BaseIdentity AssignedUser { get; set; }

        [JsonProperty(PropertyName = "CaseStatus")]
        public BaseIdentity CaseStatus { get; set; }

        [JsonProperty(PropertyName = "CaseTransactionID")]
        public int? CaseTransactionID { get; set; }

        /// <summary>
        /// Not nullable, so an absent key leaves default(DateTime); LogDate behaves the same way.
        /// </summary>
        [JsonProperty(PropertyName = "Date")]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "LogDate")]
        public DateTime LogDate { get; set; }

        [JsonProperty(PropertyName = "LogID")]
        public int? LogID { get; set; }

        [JsonProperty(PropertyName = "LogNote")]
        public string LogNote { get; set; }

        [JsonProperty(PropertyName = "LogStatusID")]
        public int? LogStatusID { get; set; }

        [JsonProperty(PropertyName = "LogUserID")]
        public int? LogUserID { get; set; }

        [JsonProperty(PropertyName = "LogUserName")]
        public string LogUserName { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Note")]
        public string Note { get; set; }

        [JsonProperty(PropertyName = "User")]
        public BaseIdentity User { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft.Json binds it under its own name
        /// "Attachment".
        /// </summary>
        public ChatMessageAttachmentResponse Attachment { get; set; }
    }
}
