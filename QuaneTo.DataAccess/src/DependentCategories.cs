/*
 * Maps a JSON object that gives the question loq id and the question id, both as strings, to a
 * list of categories. Each category has a category id and a default value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class DependentCategory
    {
        [JsonProperty("categoryId")]
        public long CategoryId { get; set; }

        [JsonProperty("defaultValue")]
        public string DefaultValue { get; set; }
    }

    public class DependentCategories
    {
        [JsonProperty("questionLoqId")]
        public string QuestionLoqId { get; set; }

        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        [JsonProperty("categories")]
        public List<DependentCategory> Categories { get; set; }
    }
}
