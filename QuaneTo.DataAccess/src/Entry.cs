/*
 * Row type for a SQLite table, keyed by an auto-incremented Id that PrimaryKey also returns to
 * BaseEntity. Each row ties a name and three more string values to category, question, location,
 * object and control ids, with an accepted flag and a Guid string.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Entry : BaseEntity
    {
        public override object PrimaryKey { get {
                return Id;
            } }
        [PrimaryKey,AutoIncrement]
        public int Id { get; set; }
        public long CategoryId { get; set; }
        public long QuestionId { get; set; }
        public long LocationId { get; set; }
        public long ObjectId { get; set; }
        public long ControlId { get; set; }
        public string Name { get; set; }
        public string SecondValue { get; set; }
        public string ThirdValue { get; set; }
        public string ForthValue { get; set; }
        public bool IsAccepted { get; set; }
        public string Guid { get; set; }
    }
}
