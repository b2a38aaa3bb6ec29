using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ImageEventTransactionRequest
	{
		/// <summary>
		/// The date is a long rather than a DateTime, so callers must convert to the numeric form
		/// the server expects.
		/// </summary>
		public ImageEventTransactionRequest (long? userId, long locationId, long eventInstanceId, string image, long date, string uniqueId, string mimeType, string extensionFileName)
		{
			UserId = userId;
			LocationId = locationId;
			EventInstanceId = eventInstanceId;
			Image = image;
			Date = date;
			UniqueId = uniqueId;
			MimeType = mimeType;
			ExtensionFileName = extensionFileName;
		}

		/// <summary>
		/// The user identifier.
		/// </summary>
		[JsonProperty("user_id")]
		public long? UserId { get; set; }

		/// <summary>
		/// The location identifier.
		/// </summary>
		[JsonProperty("location_id")]
		public long LocationId { get; set; }

		/// <summary>
		/// The event instance identifier.
		/// </summary>
		[JsonProperty("event_instance_id")]
		public long EventInstanceId { get; set; }

		/// <summary>
		/// Scaled down image from Display Image Client side
		/// </summary>
		[JsonProperty("image")]
		public string Image { get; set; }

		/// <summary>
		/// The date.
		/// </summary>
		[JsonProperty("trans_date")]
		public long Date { get; set; }

		/// <summary>
		/// The unique identifier.
		/// </summary>
		[JsonProperty("unique_id")]
		public string UniqueId { get; set; }
		/// <summary>
		/// We use the mimetype to make sure we are sending image content type
		/// </summary>
		[JsonProperty("mimeType")]
		public string MimeType { get; set; }
        /// <summary>
        /// Use to determine the extension of the image file name,for an example, "image1.png" where "png" is the extension file.
        /// </summary>
		[JsonProperty("extensionFileName")]
		public string ExtensionFileName { get; set; }
	}
}
