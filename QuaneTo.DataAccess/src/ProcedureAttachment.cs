/*
 * Describes an attachment file; DownloadLink appends BlobSas to BlobUrl after a "?", so "u" and
 * "s" give "u?s".
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProcedureAttachment
    {
        public string FileName { get; set; }
        public string BlobUrl { get; set; }

        [JsonProperty(PropertyName = "blobSas")]
        public string BlobSas { get; set; }
        public string DownloadLink
        {
            get { return BlobUrl + "?" + BlobSas; }
        }
    }
}
