/*
 * Describes a chat message attachment from a JSON reply. Its metadata is nullable, so missing keys
 * stay null.
 */
using Newtonsoft.Json;
using System;

namespace QuaneTo.DataAccess
{
    public class ChatMessageAttachmentResponse
    {
        [JsonProperty("FileName")]
        public string FileName { get; set; }

        [JsonProperty("MimeType")]
        public string MimeType { get; set; }

        [JsonProperty("ID")]
        public int? ID { get; set; }

        [JsonProperty("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [JsonProperty("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }

        [JsonProperty("Content")]
        public string Content { get; set; }

        [JsonProperty("IsHMSImage")]
        public int? IsHMSImage { get; set; }

        [JsonProperty("Size")]
        public int? Size { get; set; }

        [JsonProperty("Blob")]
        public bool? Blob { get; set; }

        /// <summary>
        /// Unlike the fields above, these three have no JsonProperty attribute. They bind only to
        /// keys matching their own names and otherwise stay null.
        /// </summary>
        public System.IO.Stream StreamContent { get; set; }
        public string BlobUrl { get; set; }
        public string BlobThumbnailUrl { get; set; }

    }
}
