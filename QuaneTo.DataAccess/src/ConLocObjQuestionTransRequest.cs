using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class ConLocObjQuestionTransRequest
	{
		/// <summary>
		/// The user id is nullable so the request can be sent without a user.
		/// </summary>
		public ConLocObjQuestionTransRequest (long controlTransId, long controlId, long? userId)
		{
			ControlTransId = controlTransId;
			ControlId = controlId;
			UserId = userId;
		}

		/// <summary>
		/// The control trans id/event ID.
		/// </summary>
		[JsonProperty("control_trans_id")]
		public long ControlTransId { get; set; }

		/// <summary>
		/// The control id.
		/// </summary>
		[JsonProperty("control_id")]
		public long ControlId { get; set; }

		/// <summary>
		/// The user id.
		/// </summary>
		[JsonProperty("user_id")]
		public long? UserId { get; set; }
	}
}
