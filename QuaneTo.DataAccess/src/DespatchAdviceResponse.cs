/*
 * Maps the PascalCase paging keys and result list of a despatch advice page, unlike the camelCase
 * keys read by ActivityListResponse.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// One page of despatch advices.
    /// </summary>
    public class DespatchAdviceResponse
    {
        /// <summary>
        /// Non-nullable, so a reply without this key reads as false, the same as a last page.
        /// </summary>
        [JsonProperty("HasNextPage")]
        public bool HasNextPage { get; set; }
        [JsonProperty("CurrentPage")]
        public int CurrentPage { get; set; }
        [JsonProperty("RowsPerPage")]
        public int RowsPerPage { get; set; }
        [JsonProperty("Results")]
        public List<DespatchAdvice> Results { get; set; }
    }
}
