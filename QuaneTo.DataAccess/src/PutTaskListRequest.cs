using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Organisation is sent as a string here although other requests use numbers.
    /// </summary>
    public class PutTaskListRequest
    {
        public PutTaskListRequest() { }

        /// <summary>
        /// Categories.
        /// </summary>
        [JsonProperty("categories")]
        public List<TaskListCategory> Categories { get; set; }

        /// <summary>
        /// The organization that is performing the action (Identifier).
        /// </summary>
        [JsonProperty("organisation")]
        public string Organization { get; set; }

        /// <summary>
        /// Case transaction ID.
        /// </summary>
        [JsonProperty("case_transaction_id")]
        public int? CaseTransactionId { get; set; }
    }
}
