/*
 * Audit entry for an inventory status, giving a status ID, a quantity and an optional event time.
 */
using System;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class AuditItemRequest
    {
        public AuditItemRequest(long statusId, int qty, DateTime? createdDate)
        {
            StatusIdentifier = statusId;
            InventoryQTY = qty;
            EventDateTime = createdDate;
        }

        [JsonProperty("id")]
        public long StatusIdentifier { get; set; }

        [JsonProperty("quantity")]
        public int InventoryQTY{get;set;}

		/// <summary>
		/// When no date is given, this is written as JSON null under Newtonsoft.Json's default
		/// settings, not omitted.
		/// </summary>
		[JsonProperty("eventDateTime")]
		public DateTime? EventDateTime { get; set; }
    }
}
