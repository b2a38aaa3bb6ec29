/*
 * Reads the locally stored activity priorities for one organisation, under the shared activity
 * database lock.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ActivityPriorityDbRepository
        : BaseDbRepository<ActivityPriority>
    {
        public ActivityPriorityDbRepository(SQLiteConnection connection) : base(connection)
        {
        }
        public List<ActivityPriority> GetAll(long organisationId)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // The result is an empty list when nothing is stored for the organisation.
                return Connection.Table<ActivityPriority>().Where(x => x.Organisation == organisationId).ToList();
            }
        }
    }
}
