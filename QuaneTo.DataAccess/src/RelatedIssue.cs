/*
 * Models a from/to pair. The "to" side adds a category id to the loq id fields, and the "from"
 * side also adds a ConfigOperator.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class RelatedIssueTo : LoqIdModel
    {
        [JsonProperty("categoryId")]
        public long CategoryId { get; set; }
    }

    public class RelatedIssueFrom : RelatedIssueTo
    {
        [JsonProperty("operator")]
        public ConfigOperator Operator { get; set; }
    }

    public class RelatedIssueValue
    {
        [JsonProperty("from")]
        public RelatedIssueFrom From { get; set; }

        [JsonProperty("to")]
        public RelatedIssueTo To { get; set; }
    }
}
