/*
 * Flattens a ChatMessageResponse into the flat JSON body used to update a chat message. Nested
 * objects are reduced to their IDs, and the due date becomes Unix seconds.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class PutChatMessageRequest
	{
		[JsonProperty("assigment_changed")]
		public bool AssignmentChanged { get; set; }

		[JsonProperty("assigned_group")]
		public long? AssignedGroupID { get; set; }

		[JsonProperty("assigned_user")]
		public long? AssignedUserID { get; set; }

		[JsonProperty("case_status_id")]
		public long? CaseStatusID { get; set; }

		[JsonProperty("case_transaction_id")]
		public long? CaseTransactionID { get; set; }

		[JsonProperty("control_id")]
		public long? ControlID { get; set; }

		[JsonProperty("due_date")]
		public long? DueDate { get; set; }

		[JsonProperty("location_id")]
		public long? LocationID { get; set; }

		[JsonProperty("note")]
		public string Note { get; set; }

		[JsonProperty("object_id")]
		public long? ObjectID { get; set; }

		[JsonProperty("organisation")]
		public long? OrganisationID { get; set; }

		[JsonProperty("questions_id")]
		public long? QuestionID { get; set; }

		[JsonProperty("request_response")]
		public bool RequestResponse { get; set; }

		[JsonProperty("assigned_owner")]
		public long? OwnerID { get; set; }

		/// <summary>
		/// chatMessage must be non-null. Each nested object that is missing yields a null ID
		/// through ?., and Newtonsoft.Json writes that as null by default.
		/// </summary>
		public PutChatMessageRequest(ChatMessageResponse chatMessage, bool assignmentChanged = false, bool requestResponse = false)
		{
			AssignmentChanged = assignmentChanged;
			AssignedGroupID = chatMessage.CaseWorkerGroup?.ID;
			AssignedUserID = chatMessage.CaseWorker?.ID;
			CaseStatusID = chatMessage.CaseStatus?.ID;
			CaseTransactionID = chatMessage.CaseTransactionID;
			ControlID = chatMessage.Control?.ID;
			// Converts the due date to UTC and counts whole seconds since 1970-01-01, with the
			// fraction truncated by the long cast. For example, 2 January 1970 00:00:30 UTC gives
			// 86430.
			DueDate = chatMessage.DueDate != null ? (long?)chatMessage.DueDate.Value.ToUniversalTime()
														.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds : null;
			LocationID = chatMessage.Location?.ID;
			Note = chatMessage.Note;
			ObjectID = chatMessage.Object?.ID;
			OrganisationID = chatMessage.OrganisationID;
			QuestionID = chatMessage.Questions?.ID;
			RequestResponse = requestResponse;
			// The owner ID is taken from Owner.UserID, while the other nested objects are read
			// through their ID property.
			OwnerID = chatMessage.Owner?.UserID;
		}
	}
}
