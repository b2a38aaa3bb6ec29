/*
 * Holds required process settings in the local SQLite table by organisation. Both methods take
 * Constants.DbLock first and release it in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Local table of the required process settings, replaced per organisation on each fetch.
    /// </summary>
    public class RequiredProcessSettingsDbRepository : BaseDbRepository<RequiredProcessSettings>
    {
        public RequiredProcessSettingsDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        public void CleanForOrganisation(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Deletes only this organisation's rows, outside any transaction; rows of other
                // organisations stay.
                Connection.Table<RequiredProcessSettings>().Delete(x => x.OrganisationId == organisationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Location and parent process narrow the result only when given.
        /// </summary>
        public Task<List<RequiredProcessSettings>> GetRequiredProcessSettings(long organisationId, long? locationId, long? parentProcessId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var query = Connection.Table<RequiredProcessSettings>().Where(x => x.OrganisationId == organisationId);
                // Example: locationId 7 with parentProcessId null gives the organisation's rows at
                // location 7, whatever their parent process.
                if (locationId.HasValue)
                {
                    // The value is copied to a plain long before it goes into the filter
                    // expression.
                    var location = locationId.Value;
                    query = query.Where(x => x.LocationId == location);
                }
                if (parentProcessId.HasValue)
                {
                    var parentProcess = parentProcessId.Value;
                    query = query.Where(x => x.ParentProcessId == parentProcess);
                }
                // ToList runs the query while the lock is held, so the returned task is already
                // finished and all the work is done synchronously.
                return Task.FromResult(query.ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
