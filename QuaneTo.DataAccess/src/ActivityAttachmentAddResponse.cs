/*
 * Fields returned after an attachment is added. No JSON name attributes are used, so serialized
 * names come from the property names themselves.
 */
namespace QuaneTo.DataAccess
{
	public class ActivityAttachmentAddResponse
	{
		public long AttachmentID { get; set; }
		public long ActivityID { get; set; }
		public long Organisation { get; set; }
		public string FileName { get; set; }
		public string MimeType { get; set; }
		public string BlobUrl { get; set; }
	}
}
