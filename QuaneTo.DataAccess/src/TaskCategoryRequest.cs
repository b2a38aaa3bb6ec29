/*
 * Category entries for task list updates, serialized as JSON. The note and grid variants add
 * fields to the shared numeric id. GridCategory groups the grid rows to insert, update and delete.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class TaskListCategory
    {
		/// <summary>
		/// The int argument is widened to the long Id property.
		/// </summary>
		public TaskListCategory (int id)
		{
			Id = id;
		}

        /// <summary>
        /// Trigger Category ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }
    }

    public class TaskListNoteCategory:TaskListCategory
    {
        public TaskListNoteCategory(int id) : base(id) { }
        /// <summary>
        /// Note value category.
        /// </summary>
        [JsonProperty("transaction_note")]
        public string TransactionNote { get; set; }
    }

    public class TaskListGridCategory : TaskListCategory
    {
        public TaskListGridCategory(int id) : base(id) { }
        /// <summary>
        /// Unlike PlainText and Grid, RichText carries no null handling setting, so a null value is
        /// still written as "rich_text": null.
        /// </summary>
        [JsonProperty("rich_text")]
        public dynamic RichText { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a null value leaves this key out of the JSON entirely.
        /// </summary>
        [JsonProperty("plain_text", NullValueHandling = NullValueHandling.Ignore)]
        public string PlainText { get; set; }

        [JsonProperty("grid", NullValueHandling = NullValueHandling.Ignore)]
        public GridCategory Grid { get; set; }
        
    }

	public class GridCategory
	{
		/// <summary>
		/// Each row is a column-to-value map. The dynamic values are serialized as whatever runtime
		/// type they hold.
		/// </summary>
		[JsonProperty("insert")]
		public Dictionary<string, dynamic>[] Insert { get; set; }

		[JsonProperty("update")]
		public Dictionary<string, dynamic>[] Update { get; set; }

		[JsonProperty("delete")]
		public Dictionary<string, dynamic>[] Delete { get; set; }
	}
}
