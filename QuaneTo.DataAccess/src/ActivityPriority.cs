/*
 * Holds one priority of an organisation's activities, cached in SQLite. The row is keyed by
 * PriorityCodeID.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Activity priority of an organisation, cached locally.
    /// </summary>
    public class ActivityPriority : BaseEntity
    {
        /// <summary>
        /// This returns that same id, so code that works with BaseEntity addresses the same row.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return PriorityCodeID;
            }
        }

        [PrimaryKey]
        public long PriorityCodeID { get; set; }

        public string PriorityText { get; set; }

        public long PriorityLevel { get; set; }

        public long Organisation { get; set; }
    }
}
