using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ImageTransactionRequest
	{
		/// <summary>
		/// Same shape as the event image request, but keyed by transaction id instead of event
		/// instance id.
		/// </summary>
		public ImageTransactionRequest (long? userId, long locationId, long transactionId, string image, long date, string uniqueId, string mimeType, string extensionFileName)
		{
			UserId = userId;
			LocationId = locationId;
			TransactionId = transactionId;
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
		/// The transaction identifier or Event Transaction ID.
		/// </summary>
		[JsonProperty("transaction_id")]
		public long TransactionId { get; set; }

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
		/// Use to determine the extension of the image file name, 
		/// for an example, "image1.png" where "png" is the extension file.
		/// </summary>
		[JsonProperty("extensionFileName")]
		public string ExtensionFileName { get; set; }
	}
}
