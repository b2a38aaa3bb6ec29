/*
 * Stores an action on an audit comment as its own SQLite row, with Action holding the enum value
 * and AuditCommentID pointing at the comment it concerns.
 */
using System;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditCommentTransaction : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        public AuditCommentTransaction()
        {
        }

        [PrimaryKey] [AutoIncrement] public long ID { get; set; }

        /// <summary>
        /// Nullable here, unlike the LIRCID field on AuditComment.
        /// </summary>
        public long? LIRCID { get; set; }

        public long LIRID { get; set; }

        public string Comment { get; set; }

        public long Organisation { get; set; }

        public AuditCommentTransactionActionEnum Action { get; set; }

        public long AuditCommentID { get; set; }
    }
}
