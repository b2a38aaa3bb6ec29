/*
 * Stores a warehouse in SQLite with an external id, a location, a name and an organisation.
 */
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Warehouse : BaseEntity
    {
        public override object PrimaryKey
        {
            get { return Id; }
        }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string ExternalId { get; set; }

        public long LocationId { get; set; }

        public string Name { get; set; }
        
        public long OrganisationId { get; set; }

        /// <summary>
        /// String conversion gives LocationId, not Name.
        /// </summary>
        public override string ToString()
        {
            return LocationId.ToString();
        }
    }
}
