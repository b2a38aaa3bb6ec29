/*
 * Holds the sqlstate and code of a failed transaction; ToString prints both and leaves a null
 * value blank.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class TransactionFailedResponseError
    {
        [JsonProperty("sqlstate")]
        public string SqlState { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        public override string ToString()
        {
            return "sqlstate = " + SqlState + ", code = " + Code;
        }
    }
}
