/*
 * One page of users from a paged JSON result: whether a next page exists, the current page, rows
 * per page, and total results and pages. The paging numbers are null when absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class UserListResponse
    {
        [JsonProperty("Results")]
        public List<UserResponse> Results { get; set; }
        [JsonProperty("HasNextPage")]
        public bool HasNextPage { get; set; }
        [JsonProperty("CurrentPage")]
        public long? CurrentPage { get; set; }
        [JsonProperty("RowsPerPage")]
        public long? RowsPerPage { get; set; }
        [JsonProperty("TotalResults")]
        public long? TotalResults { get; set; }
        [JsonProperty("TotalPages")]
        public long? TotalPages { get; set; }
    }
}
