/*
 * Defines a chain of JSON models in which each one adds fields to the one before. The first has
 * question and process ids, the next adds loq, issue loq and warehouse ids, then come an editable
 * flag and an optional answer, and the last adds a header-only confirm flag.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class QuestionIdModel
    {
        [JsonProperty("questionId")]
        public long QuestionId { get; set; }

        [JsonProperty("processId")]
        public long ProcessId { get; set; }
    }

    public class LoqIdModel : QuestionIdModel
    {
        [JsonProperty("loqId")] 
        public long LoqId { get; set; }

        [JsonProperty("issueLoqId")]
        public long IssueLoqId { get; set; }

        [JsonProperty("warehouse")]
        public long Warehouse { get; set; }
    }

    public class LoqIdEditableModel : LoqIdModel
    {
        [JsonProperty("editable")]
        public bool Editable { get; set; }

        [JsonProperty("answer")]
        public bool? Answer { get; set; }
    }

    public class DesAdvConfigModel : LoqIdEditableModel
    {
        [JsonProperty("onlyHeaderConfirm")]
        public bool? OnlyHeaderConfirm { get; set; }
    }
}
