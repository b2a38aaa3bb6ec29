/*
 * A generic page envelope that binds the lowercase results and paging keys for any reference type
 * T. TotalCount is nullable, so an absent count stays null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ResultPageResponse<T> where T : class
    {
        [JsonProperty("results")]
        public List<T> Results { get; set; }
        [JsonProperty("hasNextPage")]
        public bool HasNextPage { get; set; }
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
        [JsonProperty("rowsPerPage")]
        public int RowsPerPage { get; set; }
        [JsonProperty("totalCount")]
        public long? TotalCount { get; set; }
    }
}
