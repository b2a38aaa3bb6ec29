/*
 * Stores a set of grid rows for one category. In SQLite the rows live as a JSON string in
 * JsonElements, while in memory and in outgoing JSON they are Elements, a list of id-to-note
 * dictionaries sent as insert.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class GridCategories : BaseEntity
    {
        [JsonIgnore]
        public override object PrimaryKey { get { return Id; } }
        [JsonIgnore, PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public int ParentId { get; set; }
        [JsonIgnore]
        public string ParentGuid { get; set; }
        [JsonIgnore]
        public string JsonElements { get; set; }

        public bool IsTemporary { get; set; }

        [JsonProperty("insert"),Ignore]
        public List<Dictionary<string, string>> Elements { get; set; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// Puts the pair into the first dictionary that lacks the key, or else opens a new one. For
        /// example, with [{a:x}], inserting a,y gives [{a:x},{a:y}], and inserting b,z after that
        /// lands in the first dictionary.
        /// </summary>
        public void InsertElement(string id, string note)
        {
            bool c = false;
            foreach (var item in Elements)
            {
                if (!item.ContainsKey(id))
                {
                    item.Add(id, note);
                    c = true;
                    break;
                }
            }
            if (!c)
            {
                Elements.Add(new Dictionary<string, string>());
                Elements.LastOrDefault()?.Add(id, note);
            }
        }

        /// <summary>
        /// SQLite does not store Elements, so a row read from the table starts with the empty list
        /// from the initializer, and this method refills it from JsonElements.
        /// </summary>
        public void GenerateElementsFromJson()
        {
            if (Elements == null || (Elements != null && Elements.Count == 0))
            {
                Elements = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(JsonElements);
            }
        }
    }
}
