using System;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    ///     Audit comment is a related information that can be assigned to the Line level of the audit, or on the Audit level.
    /// </summary>
    public class AuditComment : BaseEntity
    {
        /// <summary>
        /// Comment row keyed by the local auto-increment ID.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        public AuditComment()
        {
        }

        [PrimaryKey] [AutoIncrement] public long ID { get; set; }

        /// <summary>
        ///     Line Id can be either exact Id of line related to the comment, or will be -1 if comment is on AURSession level
        /// </summary>
        public long LIRCID { get; set; }

        /// <summary>
        /// Audit the comment belongs to, matched against the audit's LIRID.
        /// </summary>
        public long LIRID { get; set; }

        /// <summary>
        ///     This is the comment user has added
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        ///     This is the user who added the comment
        /// </summary>
        [JsonProperty("UserID")]
        public long UserId { get; set; }
        
        public DateTime? CreatedDate { get; set; }
        
        public DateTime? UpdatedDate { get; set; }
    }
}
