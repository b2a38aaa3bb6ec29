/*
 * Describes a transaction returned with a warning: error code, message and control transaction ID
 * from JSON, plus the related Transaction.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class TransactionWarningResponse
    {
        [JsonProperty("ErrorCode")]
        public long? ErrorCode { get; set; }

        [JsonProperty("ErrorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("ControlTransID")]
        public long? ControlTransID { get; set; }
        public Transaction Transaction { get; set; }

        /// <summary>
        /// ErrorCode is not printed; only ControlTransID, ErrorMessage and Transaction appear, each
        /// on its own line when not null.
        /// </summary>
        public override string ToString()
        {
            var ret = string.Empty;

            if (ControlTransID != null)
                ret += string.Format("ControlTransID = {0}\n", ControlTransID);

            if (ErrorMessage != null)
                ret += "ErrorMessage = " + ErrorMessage + "\n";

            if (Transaction != null)
                ret += "Transaction = " + Transaction + "\n";

            return ret;
        }
    }
}
