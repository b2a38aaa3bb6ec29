/*
 * Describes a transaction reported as failed: the error, the query text and the control
 * transaction ID from JSON, plus a Transaction that carries no attribute.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class TransactionFailedResponse
    {
        [JsonProperty("Error")]
        public TransactionFailedResponseError Error { get; set; }

        [JsonProperty("Query")]
        public string Query { get; set; }
        
        [JsonProperty("ControlTransID")]
        public long? ControlTransID { get; set; }
        public Transaction Transaction { get; set; }

        /// <summary>
        /// Writes one line per non-null member in a fixed order; Error prints through its own
        /// ToString, for example "Error = sqlstate = A1, code = 7".
        /// </summary>
        public override string ToString()
        {
            var ret = string.Empty;

            if (ControlTransID != null)
                ret += string.Format("ControlTransID = {0}\n", ControlTransID);

            if (Error != null)
                ret += string.Format("Error = {0}\n", Error);

            if (Query != null)
                ret += "Query = " + Query + "\n";

            if (Transaction != null)
                ret += "Transaction = " + Transaction + "\n";

            return ret;
        }
    }
}
