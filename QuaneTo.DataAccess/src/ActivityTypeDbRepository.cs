/*
 * Reads the locally stored activity types for one organisation, under the shared activity database
 * lock.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ActivityTypeDbRepository
        : BaseDbRepository<ActivityType>
    {
        public ActivityTypeDbRepository(SQLiteConnection connection) : base(connection)
        {
        }
        public List<ActivityType> GetAll(long organisationId)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // The result is an empty list when nothing is stored for the organisation.
                return Connection.Table<ActivityType>().Where(x => x.Organisation == organisationId).ToList();
            }
        }
    }
}
