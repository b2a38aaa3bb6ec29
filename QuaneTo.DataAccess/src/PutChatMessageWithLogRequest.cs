/*
 * Adds a log_note field holding a separate note to the chat message update body. All other fields
 * are filled by the base constructor.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class PutChatMessageWithLogRequest : PutChatMessageRequest
	{
		[JsonProperty("log_note")]
		public string LogNote { get; set; }

		public PutChatMessageWithLogRequest(ChatMessageResponse chatMessage, string chatMessageNote,bool assignmentChanged = false, bool requestResponse = false)
			:base(chatMessage, assignmentChanged, requestResponse)
		{
			LogNote = chatMessageNote;
		}
	}
}
