/*
 * Binds EventTransaction rows to the shared base repository over a caller-supplied SQLite
 * connection.
 */
using SQLite;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class EventTransactionDbRepository : BaseDbRepository<EventTransaction>
    {
        public EventTransactionDbRepository(SQLiteConnection connection) : base(connection)
        {
        }
    }
}
