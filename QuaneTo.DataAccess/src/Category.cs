/*
 * Describes a configurable category that is stored in SQLite and read from JSON whose keys often
 * differ from the property names, such as Category for CategoryName. The local auto-increment Id
 * is the table key, while PrimaryKey reports the server CategoryId, which can be null. Grid
 * columns come in through JSON but are not stored. Suggestions, the two Config rules and the
 * dependent categories are neither stored nor serialized, so calling code must fill them in.
 */
using System.Collections.Generic;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Category : BaseEntity
    {
        /// <summary>
        /// Can return null because CategoryId is nullable, unlike the Id that serves as the SQLite
        /// key.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return CategoryId;
            }
        }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a payload without a CategoryID key leaves PrimaryKey null.
        /// </summary>
        [JsonProperty("CategoryID")] 
        public long? CategoryId { get; set; }

        public long? ParentControlId { get; set; }

        [JsonProperty("Category")] 
        public string CategoryName { get; set; }

        [JsonProperty("Description")]
        public string CategoryDescription { get; set; }

        [JsonProperty("Category_Type")]
        public string CategoryType { get; set; }

        [JsonProperty("DefaultValue")]
        public string DefaultValue { get; set; }

        [JsonProperty("IsMandatory")]
        public bool CategoryIsMandatory { get; set; }

        [JsonProperty("MaxSize")]
        public int? MaxSize { get; set; }

        [JsonProperty("MinSize")]
        public int? MinSize { get; set; }

        [JsonProperty("Validation")]
        public string Validation { get; set; }

        [JsonProperty("DimId")]
        public string DimID { get; set; }

        [JsonProperty("DimName")]
        public string DimName { get; set; }

        [JsonProperty("DimType")]
        public string DimType { get; set; }

        /// <summary>
        /// Read from the GridColumns JSON array but skipped by SQLite, so a row reloaded from the
        /// table comes back with this list unset.
        /// </summary>
        [Ignore]
        [JsonProperty("GridColumns")]
        public List<GridElement> GridElementList { get; set; }

        [Ignore]
        [JsonIgnore]
        public List<Suggestion> SuggestionList { get; set; }

        public long QuestionId { get; set; }

        public long LocationId { get; set; }

        public long ObjectId { get; set; }

        public long ControlId { get; set; }

        /// <summary>
        ///     Values from SortOrder, are the values that are usually delivered from location - only prediction.
        ///     This means that this is not a new Config's - new record, but a value of existing record.
        /// </summary>
        [JsonProperty("SortOrder")]
        public long? SortOrder { get; set; }

        public long OrganisationId { get; set; }

        [Ignore]
        [JsonIgnore]
        public Config RelatedIssue { get; set; }

        [Ignore]
        [JsonIgnore]
        public Config BestBeforeDate { get; set; }

        [Ignore]
        [JsonIgnore]
        public List<DependentCategory> DependentCategories { get; set; }

        public bool? RequiredSelectItemFromList { get; set; }
    }
}
