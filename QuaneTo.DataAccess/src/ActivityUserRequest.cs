/*
 * Request body that pairs an operation code with a user ID.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ActivityUserRequest
	{
		[JsonProperty("operation")]
		public long Operation { get; set; }

		[JsonProperty("userID")]
		public long UserID { get; set; }
	}
}
