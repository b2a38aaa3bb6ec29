/*
 * Records the outcome of one transaction: IDs read from JSON, plus an exception, a note and the
 * Transaction itself, which the three-argument constructor sets in code. The SQLite Ignore
 * attribute keeps those three out of the table mapping. ToString gives a readable line per filled
 * member.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace QuaneTo.DataAccess
{
    public class TransactionResponse
    {
        /// <summary>
        /// Parameterless constructor, so instances can be created first and have their properties
        /// filled afterwards.
        /// </summary>
        public TransactionResponse()
        {

        }

        /// <summary>
        /// Builds a response for a transaction that threw; the ID fields stay null.
        /// </summary>
        public TransactionResponse(Exception transactionException, string transactionExceptionNote, Transaction transaction)
        {
            this.TransactionException = transactionException;
            this.TransactionExceptionNote = transactionExceptionNote;
            this.Transaction = transaction;
        }

        [JsonProperty("ID")]
        public long? ID { get; set; }

        [JsonProperty("event_instance_id")]
        public long? EventInstanceID { get; set; }

        [JsonProperty("transaction_id")]
        public long? TransactionID { get; set; }
        
        [JsonProperty("controltrans_id")]
        public long? ControlTransID { get; set; }

        [JsonProperty("unique_id")]
        public string UniqueId { get; set; }

        [Ignore]
        public Exception TransactionException { get; set; }

        [Ignore]
        public string TransactionExceptionNote { get; set; }

        [Ignore]
        public Transaction Transaction { get; set; }

        /// <summary>
        /// UniqueId and TransactionExceptionNote are skipped when null or empty, the ID fields only
        /// when null. The exception prints through its own ToString, which includes its type and
        /// message.
        /// </summary>
        public override string ToString()
        {
            String result = string.Empty;

            if (ID != null)
                result += string.Format("ID = {0}\n", ID);

            if (EventInstanceID != null)
                result += string.Format("EventInstanceID = {0}\n", EventInstanceID);

            if (TransactionID != null)
                result += string.Format("TransactionID = {0}\n", TransactionID);

            if (ControlTransID != null)
                result += string.Format("ControlTransID = {0}\n", ControlTransID);

            if (!String.IsNullOrEmpty(UniqueId))
                result += "UniqueId = " + UniqueId + "\n";

            if (TransactionException != null)
                result += "TransactionException = " + TransactionException + "\n";

            if (!String.IsNullOrEmpty(TransactionExceptionNote))
                result += "TransactionExceptionNote = " + TransactionExceptionNote + "\n";

            if (Transaction != null)
                result += "Transaction = " + Transaction + "\n";

            return result;
        }
    }
}
