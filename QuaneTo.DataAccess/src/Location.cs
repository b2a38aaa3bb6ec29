/*
 * Location received in JSON with its nested objects and saved in SQLite. ObjectList is not stored
 * there, and ControlId and ParentControlId are not read from JSON, so only code sets them.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;
using System;

namespace QuaneTo.DataAccess
{
    public class Location : BaseEntity
    {
        /// <summary>
        /// PrimaryKey reports the server LocationID, while the SQLite table key is the
        /// auto-incremented Id.
        /// </summary>
        public override object PrimaryKey { get { return LocationID; } }
        [SQLite.PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [JsonProperty("Location")]
        public string LocationName { get; set; }
        [JsonProperty("LocationID")]
        public long? LocationID { get; set; }

        [JsonProperty("OnlyCalendar")]
        public bool OnlyCalendar { get; set; }

        [JsonProperty("LocationStatus")]
        public int LocationStatus { get; set; }
        [JsonProperty("Mandatory_QR")]
        public bool MandatoryQr { get; set; }

        /// <summary>
        /// Object here resolves to QuaneTo.DataAccess.Object, the namespace's own type, not to
        /// System.Object.
        /// </summary>
        [JsonProperty("Objects"), SQLite.Ignore]
        public List<Object> ObjectList { get; set; }
        [JsonIgnore]
        public long ControlId { get; set; }
        [JsonIgnore]
        public long ParentControlId { get; set; }

        public long OrganisationId { get; set; }

        [JsonProperty("LocationExternalID")]
        public string Warehouse { get; set; }
    }
}
