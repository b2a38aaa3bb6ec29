/*
 * Holds one activity type of an organisation, cached in SQLite. TypeCodeID is both the table key
 * and BaseEntity's PrimaryKey.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Activity type of an organisation, cached locally.
    /// </summary>
    public class ActivityType : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return TypeCodeID;
            }
        }

        [PrimaryKey]
        public long TypeCodeID { get; set; }

        public string TypeText { get; set; }

        /// <summary>
        /// Records which organisation's list the type belongs to.
        /// </summary>
        public long Organisation { get; set; }
    }
}
