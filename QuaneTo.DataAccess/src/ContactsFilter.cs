/*
 * Stores one contact filter as a row: the filter type enum and a string Value, scoped by
 * OrganisationId and keyed by an auto-increment Id.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ContactsFilter : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }

        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public long OrganisationId { get; set; }

        public ContactFilterEnum ContactFilterType { get; set; }
        public string Value { get; set; }
    }
}
