/*
 * Holds a category answer attached to a transaction, stored in SQLite with parent links and sent
 * in JSON as "id", "note" and a grid object. WasMandatory and IsValid feed the counts in
 * Temporary.
 */
using System;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class TransactionCategory : BaseEntity
    {
        [JsonIgnore]
        public override object PrimaryKey
        {
            get { return Id; }
        }

        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Kept out of JSON; ParentId, IsTemporary, WasMandatory and IsValid have no JSON
        /// attribute, so they serialize under their own names.
        /// </summary>
        [JsonIgnore]
        public string ParentGuid { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int? CategoryID { get; set; }

        [JsonProperty(PropertyName = "note")]
        public string CategoryAnswer { get; set; }

        /// <summary>
        /// Sent in JSON but not stored in the SQLite row.
        /// </summary>
        [JsonProperty(PropertyName = "grid")]
        [Ignore]
        public GridCategories GridCategories { get; set; }

        public int ParentId { get; set; }

        public bool IsTemporary { get; set; }

        public bool WasMandatory { get; set; }

        public bool IsValid { get; set; }

        /// <summary>
        /// Lists CategoryID and CategoryAnswer only when set; returns an empty string if neither
        /// is.
        /// </summary>
        public override string ToString()
        {
            string description = String.Empty;

            if (CategoryID.HasValue)
                description += string.Format("CategoryID = {0}\n", CategoryID);

            if (!String.IsNullOrEmpty(CategoryAnswer))
                description += "CategoryAnswer = " + CategoryAnswer + "\n";

            return description;
        }
    }
}
