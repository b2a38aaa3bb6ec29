using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
	public class EventTransactionRequest
	{
		/// <summary>
		/// Copies the transaction fields; eventTrans must not be null.
		/// </summary>
		public EventTransactionRequest (EventTransaction eventTrans)
		{
			EventId = eventTrans.EventId;
			Note = eventTrans.Note;
			Answer = eventTrans.Answer;
			TemperatureValue = eventTrans.TemperatureValue;
			Categories = eventTrans.Categories;
			WorkInProgress = eventTrans.WorkInProgress;
		}

		/// <summary>
		/// Transactions identifier.
		/// </summary>
		[JsonProperty("transactionId")]
		public long? EventId { get; set; }

		/// <summary>
		/// The transactions note.
		/// </summary>
		[JsonProperty("note")]
		public string Note { get; set; }

		/// <summary>
		/// What the user selected or the value from the answer field;
		/// </summary>
		[JsonProperty("answer")]
		public string Answer { get; set; }

		/// <summary>
		/// Indicated if the task is in progress or completed
		/// </summary>
		[JsonProperty("workInProgress")]
		public bool WorkInProgress { get; set; }

		/// <summary>
		/// What the user selected or the value from the temperature field;
		/// </summary>
		[JsonProperty("temperature")]
		public string TemperatureValue { get; set; }

		/// <summary>
		/// The list reference is shared with the source transaction, not copied.
		/// </summary>
		[JsonProperty("categories")]
		public List<TransactionCategory> Categories { get; set; }
	}
}
