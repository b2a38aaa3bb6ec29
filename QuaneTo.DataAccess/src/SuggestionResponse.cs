/*
 * One page of suggestions read from JSON, where the Results array fills SuggestionList.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class SuggestionResponse 
    {
        /// <summary>
        /// Bound by its property name, as it carries no attribute.
        /// </summary>
        public bool HasNextPage { get; set; }
        [JsonProperty("Results")]
        public List<Suggestion> SuggestionList { get; set; }
    }
}
