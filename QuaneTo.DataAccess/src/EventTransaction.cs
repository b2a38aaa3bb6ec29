/*
 * Transaction subtype that adds an event id and a work-in-progress flag. The full constructor
 * passes the shared fields to the base and also sets the inherited IsWorkInProgressTransaction
 * flag.
 */
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class EventTransaction : Transaction
    {
        /// <summary>
        /// JsonIgnore keeps EventId out of JSON, whatever name JsonProperty gives it.
        /// </summary>
        [JsonProperty("transactionId"),JsonIgnore]
        public long? EventId { get; set; }
        [JsonProperty("workInProgress")]
        public bool WorkInProgress { get; set; }

        public EventTransaction()
        {

        }
        public EventTransaction(Temporary tmp, string userId, string uniqueId,string date,long? eventId,bool workInProgress, bool isWorkInProgressTransaction) : base(tmp, userId, uniqueId,date)
        {
            EventId = eventId;
            WorkInProgress = workInProgress;
            IsWorkInProgressTransaction = isWorkInProgressTransaction;
        }
    }
}
