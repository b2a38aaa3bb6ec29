/*
 * Records one file of a transaction, stored in SQLite by path with parent links and a movie flag.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class TransactionFile : BaseEntity
    {
        public override object PrimaryKey
        {
            get { return Id; }
        }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public int ParentId { get; set; }

        [JsonIgnore]
        public string ParentGuid { get; set; }

        public bool IsTemporary { get; set; }

        public bool IsMovie { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// In-memory only: excluded from both the SQLite row and JSON.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string Base64File { get; set; }
    }
}
