/*
 * Holds one page of Activity items from a JSON reply along with the paging fields. TotalCount is
 * nullable, so a missing count stays null instead of reading as zero.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class ActivityListResponse
    {
        [JsonProperty("results")]
        public List<Activity> Results { get; set; }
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
