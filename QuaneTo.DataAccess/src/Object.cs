/*
 * Object belonging to a location and a control, read from JSON with its nested questions and saved
 * in SQLite without them; ToString shows Name.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class Object : BaseEntity
    {
        /// <summary>
        /// PrimaryKey reports the server ObjectID, while SQLite keys the table on the
        /// auto-incremented Id.
        /// </summary>
        public override object PrimaryKey { get { return ObjectID; } }
        /// <summary>
        /// ObjectName and Name come from separate JSON fields, Object and Name.
        /// </summary>
        [JsonProperty("Object")]
        public string ObjectName { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [SQLite.PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [JsonProperty("OnlyCalendar")]
        public bool OnlyCalendar { get; set; }
        [JsonProperty("ObjectID")]
        public long? ObjectID { get; set; }

        [JsonProperty("ObjectStatus")]
        public bool ObjectStatus { get; set; }

        [JsonProperty("Questions"), SQLite.Ignore]
        public List<Question> QuestionList { get; set; }

        public long LocationId { get; set; }
        public long ControlId { get; set; }

        [JsonProperty("QR_BarCode")]
        public string QRBarCode { get; set; }

        public long OrganisationId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
