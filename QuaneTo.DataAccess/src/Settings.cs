/*
 * Stores one string key-value pair in SQLite, with Key serving as both the table key and
 * PrimaryKey.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Settings : BaseEntity
    {
        public override object PrimaryKey
        {
            get { return Key; }
        }

        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
