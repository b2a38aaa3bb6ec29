/*
 * Holds a report type record, stored in SQLite under a local auto-increment Id that PrimaryKey
 * returns, while the server's identifier is ReportTypeId, read from the JSON field "ReportTypeID".
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ReportType : BaseEntity
    {
        [JsonIgnore]
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public string ProcessTypeDefinition { get; set; }
        [JsonProperty("ReportTypeID")]
        public int ReportTypeId { get; set; }
        public long Organisation { get; set; }
        public string ReportTypeName { get; set; }
        public int SortOrder { get; set; }
    }
}
