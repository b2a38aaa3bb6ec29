/*
 * Stores, per organisation, location and parent process, whether a full checklist is required and
 * a set of shared categories. The categories live in SQLite as one JSON string, and
 * SharedCategoriesList converts that string to and from a list of SharedCategoryModel on each
 * access.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class RequiredProcessSettings : BaseEntity
    {
        public override object PrimaryKey
        {
            get { return Id; }
        }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public long OrganisationId { get; set; }

        [JsonProperty(PropertyName = "LocationID")]
        public long LocationId { get; set; }

        public string LocationName { get; set; }

        [JsonProperty(PropertyName = "ParentProcessID")]
        public long ParentProcessId { get; set; }

        public string ParentProcessName { get; set; }

        public bool FullChecklistDoneRequired { get; set; }

        public string SharedCategories { get; set; }

        [JsonIgnore]
        [Ignore]
        public List<SharedCategoryModel> SharedCategoriesList
        {
            get
            {
                // A null or empty string gives null, not an empty list.
                if (string.IsNullOrEmpty(SharedCategories))
                    return null;

                try
                {
                    return JsonConvert.DeserializeObject<List<SharedCategoryModel>>(SharedCategories);
                }
                catch (System.Exception)
                {
                    // Malformed JSON is swallowed and also gives null.
                    return null;
                }
            }
            set
            {
                try
                {
                    // A null list serializes to the JSON text "null", which the getter turns back
                    // into null.
                    SharedCategories = JsonConvert.SerializeObject(value);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Each read of SharedCategoriesList yields a fresh list, so a changed item persists only
        /// once the list is assigned back, which re-serializes it. Returns false when there is no
        /// list or no category with that id; with duplicate ids only the first is changed.
        /// </summary>
        public bool UpdateSharedCategoryValue(long categoryId, string value)
        {
            var list = SharedCategoriesList;
            var shc = list?.FirstOrDefault(x => x.Id == categoryId);
            if (shc != null)
            {
                shc.Value = value;
                SharedCategoriesList = new List<SharedCategoryModel>(list);
                return true;
            }
            return false;
        }
    }
}
