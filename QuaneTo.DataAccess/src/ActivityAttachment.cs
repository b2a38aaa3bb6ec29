using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ActivityAttachment
    {
		/// <summary>
		/// The activity identifier.
		/// </summary>
		[JsonProperty("activityID")]
        public long ActivityId { get; set; }
		/// <summary>
		/// The attachement identifier.
		/// </summary>
		[JsonProperty("attachmentID")]
        public long AttachmentId { get; set; }
		/// <summary>
		/// File name.
		/// </summary>
		[JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("blobUrl")]
        public string BlobUrl { get; set; }
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }
        /// <summary>
        /// The JSON key "blob" maps to IsBlob.
        /// </summary>
        [JsonProperty("blob")]
        public bool IsBlob { get; set; }


    }
}
