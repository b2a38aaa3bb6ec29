/*
 * Holds a despatch advice status as a SQLite row that serializes to JSON with the keys id,
 * organisation and status. The local auto-increment Id and PrimaryKey are left out of the JSON.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class DespatchAdviceTransaction : BaseEntity
    {
        [Newtonsoft.Json.JsonIgnore]
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }

        [JsonIgnore]
        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int DespatchAdviceId { get; set; }

        [JsonProperty(PropertyName = "organisation")]
        public string OrganisationId { get; set; }

        [JsonProperty(PropertyName = "status")]
        public int Status { get; set; }
    }
}
