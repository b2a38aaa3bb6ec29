using System;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Queued scan or insert event for an audit, stored locally until sent.
    /// </summary>
    public class AuditReportTransaction : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        public AuditReportTransaction()
        {
        }

        [PrimaryKey] [AutoIncrement] public long ID { get; set; }

        public long Organisation { get; set; }
        
        public long LIRID { get; set; }

        /// <summary>
        /// Tells which kind of transaction this row records; the fields used depend on it.
        /// </summary>
        public AuditTransactionType AuditTransactionType { get; set; }

        public long? StatusIdentifier { get; set; }

        /// <summary>
        ///     This will contain the result QTY of inserted item
        /// </summary>
        public int? InventoryQTY { get; set; }

        /// <summary>
        ///     This will contain the scanned Input Barcode
        /// </summary>
        public string UniqueID { get; set; }

        /// <summary>
        ///     This is the actual result that is inserted
        /// </summary>
        public long? LIRILID { get; set; }

        /// <summary>
        ///     Time of item scanning / inserting
        /// </summary>
        public DateTime? EventDateTime { get; set; }
    }
}
