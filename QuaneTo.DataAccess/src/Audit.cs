/*
 * Defines an audit header row that is stored through SQLite and serialized with Newtonsoft.Json.
 * PrimaryKey gives the BaseEntity contract the auto-increment ID. Two flags are bound to JSON keys
 * whose names differ from the property names. The line items are kept in memory only, because the
 * Items list is left out of the table.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class Audit : BaseEntity
    {
        /// <summary>
        /// Returns the ID that the database assigns, so a new object reports 0 until the ID has
        /// been set.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        public Audit()
        {
        }

        [PrimaryKey]
        [AutoIncrement]
        public long ID { get; set; }
      
        public long LIRID { get; set; }

        /// <summary>
        /// Document Name
        /// </summary>
        public string Name { get; set; }

        public long Organisation { get; set; }

        public DateTime? CreationDateTime { get; set; }

        /// <summary>
        /// values [final, draft, active]
        /// </summary>
        public string DocumentStatusCode { get; set; }


        /// <summary>
        /// values [add, revise, reject, delete, synchronise]
        /// "synchronise" is EANCOM equivalent of:
        /// - undo
        /// - plan
        /// - start
        /// - continue
        /// - suspend
        /// - abandon
        /// - cancel
        /// - stop
        /// </summary>
        public string DocumentActionCode { get; set; }

        public DateTime? LastUpdateDateTime { get; set; }

        public long RevisionNumber { get; set; }

        public DateTime? DocumentEffectiveDate { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        public long? CreatedBy { get; set; }

        public long? UpdatedBy { get; set; }

        /// <summary>
        /// Serialized under the JSON name AGR_Closed, so incoming payloads must use that key for
        /// the flag to bind.
        /// </summary>
        [JsonProperty(PropertyName = "AGR_Closed")]
        public bool IsClosed { get; set; }

        /// <summary>
        /// Bound to the JSON key AGR_UserInProgress; it is nullable, so a missing or null value
        /// stays null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "AGR_UserInProgress")]
        public long? BlockedForUser { get; set; }



        //extension from written audit
        public string Username { get; set; }

        public string GivenName { get; set; }

        public string FamilyName { get; set; }

        public long NumberOfItems { get; set; }

        public int? Abnormalities { get; set; }

        public int? CheckedItems { get; set; }


        /// <summary>
        /// The Ignore attribute keeps this list out of the SQLite table, so items must be loaded
        /// and saved separately, but JSON still carries it.
        /// </summary>
        [Ignore]
        public List<AuditItem> Items { get; set; }
    }
}
