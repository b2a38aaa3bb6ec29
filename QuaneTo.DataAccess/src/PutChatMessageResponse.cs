/*
 * Holds three nullable ids from a JSON reply; each stays null when its key is missing.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class PutChatMessageResponse
    {
        [JsonProperty("CaseTransactionID")]
        public int? CaseTransactionID { get; set; }

        [JsonProperty("CLID")]
        public int? CLID { get; set; }
        
        [JsonProperty("LOQID")]
        public int? LOQID { get; set; }
    }
}
