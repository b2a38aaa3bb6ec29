/*
 * Holds a suggested text with a description for a category, control, location and organisation,
 * stored locally in SQLite and bound from JSON.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Suggestion : BaseEntity
    {
        public override object PrimaryKey
        {
            get { return Id; }
        }

        /// <summary>
        /// Excluded from JSON, so the local auto-increment key never passes through serialization.
        /// </summary>
        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        
        [JsonProperty(PropertyName = "CategoryID")]
        public long? CategoryId { get; set; }

        [JsonProperty(PropertyName = "ControlID")]
        public long? ControlId { get; set; }

        [JsonProperty(PropertyName = "LocationID")]
        public long? LocationId { get; set; }

        /// <summary>
        /// Bound to the JSON key "Organisation".
        /// </summary>
        [JsonProperty(PropertyName = "Organisation")]
        public long? OrganisationId { get; set; }

        [JsonProperty(PropertyName = "Text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "AlwaysDisplay")]
        public bool AlwaysDisplay { get; set; }

        /// <summary>
        /// String conversion shows Text alone.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
