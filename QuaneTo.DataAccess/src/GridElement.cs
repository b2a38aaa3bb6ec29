/*
 * Describes one column of a grid category as received in JSON: its dimension id, name and type,
 * size limits, validation, mandatory flag, default sorting and default value. It also holds the
 * control, location, question, object and organisation ids it is stored against in SQLite.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;

namespace QuaneTo.DataAccess
{
    public class GridElement : BaseEntity
    {
        /// <summary>
        /// GridId is the local auto-increment key and is what PrimaryKey returns; the server's id
        /// arrives in Id through the JSON name ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? GridId { get; set; }
        public override object PrimaryKey => GridId;
        [JsonProperty("ID")]
        public int Id { get; set; }
        [JsonProperty("GridCategoryID")]
        public int CategoryId { get; set; }
        /// <summary>
        /// Ignore keeps ShowInApp out of SQLite, so rows read back from the table have it false.
        /// </summary>
        [JsonProperty("ShowInApp"), Ignore]
        public bool ShowInApp { get; set; }
        [JsonProperty("DimId")]
        public string DimID { get; set; }
        [JsonProperty("DimName")]
        public string DimName { get; set; }
        [JsonProperty("DimType")]
        public string DimType { get; set; }
        public long ControlId { get; set; }
        public long LocationId { get; set; }
        public long QuestionId { get; set; }
        public long ObjectId { get; set; }
        public int? MinSize { get; set; }
        public int? MaxSize { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string Validation { get; set; }
        public bool IsMandatory { get; set; }
        public long OrganisationId { get; set; }
        public bool? RequiredSelectItemFromList { get; set; }
        [JsonProperty("DefaultSortingPriority")]
        public long? SortPriority { get; set; }
        [JsonProperty("DefaultSortingOrder")]
        public string SortOrder { get; set; }
        [JsonProperty("DefaultValue")]
        public string DefaultValue { get; set; }

    }
}
