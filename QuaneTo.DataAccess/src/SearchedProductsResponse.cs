/*
 * Holds one page of SearchedProduct items from the results key, with the paging numbers as long
 * values.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class SearchedProductsResponse
    {

        [JsonProperty("results")]
        public SearchedProduct[] SearchedProduct { get; set; }

        [JsonProperty("hasNextPage")]
        public bool HasNextPage { get; set; }

        [JsonProperty("currentPage")]
        public long CurrentPage { get; set; }

        [JsonProperty("rowsPerPage")]
        public long RowsPerPage { get; set; }
    }
}
