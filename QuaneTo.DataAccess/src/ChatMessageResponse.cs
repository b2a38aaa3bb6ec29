/*
 * Deserializes a page of chat messages from a JSON reply. ChatMessageResponseResult carries the
 * paging fields and the Results list. Each ChatMessageResponse nests BaseIdentity references,
 * logs, categories and RelatedReport entries. Categories returns whichever of two category lists
 * the reply filled, preferring the one under Categories.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ChatMessageResponseResult
    {
        /// <summary>
        /// Nullable, so a reply without OpenIssues leaves null instead of zero.
        /// </summary>
        [JsonProperty("OpenIssues")]
        public int? OpenIssues { get; set; }

        [JsonProperty("HasNextPage")]
        public bool HasNextPage { get; set; }

        [JsonProperty("CurrentPage")]
        public int CurrentPage { get; set; }

        [JsonProperty("RowsPerPage")]
        public int RowsPerPage { get; set; }

        [JsonProperty("Results")]
        public List<ChatMessageResponse> Results { get; set; }
    }
    public class ChatMessageResponse
    {
        [JsonProperty("Answer")]
        public string Answer { get; set; }

        [JsonProperty("AssignedGroup")]
        public BaseIdentity AssignedGroup { get; set; }

        [JsonProperty("AssignedUser")]
        public BaseIdentity AssignedUser { get; set; }

        /// <summary>
        /// Non-nullable ints and bools such as this one fall back to 0 or false when the key is
        /// missing, unlike the nullable ids around them.
        /// </summary>
        [JsonProperty("AttachmentsCount")]
        public int AttachmentsCount { get; set; }

        [JsonProperty("CLID")]
        public int? CLID { get; set; }

        [JsonProperty("CaseStatus")]
        public BaseIdentity CaseStatus { get; set; }

        [JsonProperty("CaseTransactionID")]
        public int? CaseTransactionID { get; set; }

        [JsonProperty("CaseWorker")]
        public BaseIdentity CaseWorker { get; set; }

        [JsonProperty("CaseWorkerGroup")]
        public BaseIdentity CaseWorkerGroup { get; set; }

        /// <summary>
        /// The category list can arrive under Categories_ or under Categories. Each key binds to
        /// its own lowercase property, and Categories below chooses between them.
        /// </summary>
        [JsonProperty("Categories_")]
        public List<ChatMessageCategory> categories_ { get; set; }

        [JsonProperty("Categories")]
        public List<ChatMessageCategory> categories { get; set; }

        /// <summary>
        /// Prefers categories and falls back to categories_. A reply with only Categories_ returns
        /// that list, one with both returns the Categories list, and one with neither returns null.
        /// JsonIgnore keeps this computed getter out of serialization, so its JsonProperty name has
        /// no effect.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("CategoriesGet")]
        public List<ChatMessageCategory> Categories { get => categories != null ? categories : categories_; }

        [JsonProperty("Control")]
        public BaseIdentity Control { get; set; }

        [JsonProperty("CreatedByUser")]
        public BaseIdentity CreatedByUser { get; set; }

        [JsonProperty("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [JsonProperty("LogDate")]
        public DateTime? LogDate { get; set; }

        [JsonProperty("Critical")]
        public bool Critical { get; set; }

        [JsonProperty("DueDate")]
        public DateTime? DueDate { get; set; }

        [JsonProperty("LOQID")]
        public int? LOQID { get; set; }

        [JsonProperty("Location")]
        public BaseIdentity Location { get; set; }

        [JsonProperty("Logs")]
        public List<ChatMessageLog> Logs { get; set; }

        [JsonProperty("Note")]
        public string Note { get; set; }

        [JsonProperty("Object")]
        public BaseIdentity Object { get; set; }

        /// <summary>
        /// The Organisation key binds to a plain int here, so a missing value reads as 0.
        /// </summary>
        [JsonProperty("Organisation")]
        public int OrganisationID { get; set; }

        [JsonProperty("ParentControl")]
        public BaseIdentity ParentControl { get; set; }

        [JsonProperty("Questions")]
        public BaseIdentity Questions { get; set; }

        /// <summary>
        /// Items stay untyped objects, so each holds whatever the deserializer builds for it, such
        /// as a JObject for a JSON object.
        /// </summary>
        [JsonProperty("RelatedIssues")]
        public List<object> RelatedIssues { get; set; }

        [JsonProperty("RelatedReports")]
        public List<RelatedReport> RelatedReports { get; set; }

        [JsonProperty("RequestResponse")]
        public bool RequestResponse { get; set; }

        /// <summary>
        /// This is an int, while RequestResponse above is a bool.
        /// </summary>
        [JsonProperty("RequestResponseBelongsToMe")]
        public int RequestResponseBelongsToMe { get; set; }

        [JsonProperty("RequestResponseGroupID")]
        public int? RequestResponseGroupID { get; set; }

        [JsonProperty("RequestResponseUserID")]
        public int? RequestResponseUserID { get; set; }

        [JsonProperty("TransactionID")]
        public int? TransactionID { get; set; }

        [JsonProperty("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }

        [JsonProperty("UserAccessControl")]
        public int? UserAccessControl { get; set; }

        [JsonProperty("UserID")]
        public int? UserID { get; set; }

        [JsonProperty("Owner")]
        public OwnerIdentity Owner { get; set; }
        
    }

    /// <summary>
    /// Has no JsonProperty attributes, so keys bind by property name. CreatedDate is kept as a raw
    /// string and is not parsed as a date.
    /// </summary>
    public class RelatedReport
    {
        public int CaseTransactionID { get; set; }

        public int ReportDocumentID { get; set; }

        public string CreatedDate { get; set; }

        public string ProcessType { get; set; }

        public string ProcessTypeDescription { get; set; }

        public string StatusDefinition { get; set; }

        public string StatusDescription { get; set; }
    }

}
