/*
 * Reads the locally stored activity statuses for one organisation, under the shared activity
 * database lock.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ActivityStatusDbRepository
        : BaseDbRepository<ActivityStatus>
    {
        public ActivityStatusDbRepository(SQLiteConnection connection) 
            : base(connection)
        {
        }
        public List<ActivityStatus> GetAll(long organisationId)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // The result is an empty list when nothing is stored for the organisation.
                return Connection.Table<ActivityStatus>().Where(x => x.Organisation == organisationId).ToList();
            }
        }
    }
}
