/*
 * Stores a checklist row keyed by a local auto-increment Id that PrimaryKey also returns. The row
 * links object, control, parent control and location ids with an integer Transactions value.
 */
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class Checklist : BaseEntity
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

        public long ObjectId { get; set; }

        public long ControlId { get; set; }

        public long ParentControlId { get; set; }

        public long LocationId { get; set; }

        public int Transactions { get; set; }
    }
}
