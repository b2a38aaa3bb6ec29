/*
 * Stores report types per organisation in the local SQLite table. Each method holds
 * Constants.DbLock for all of its database work and releases it in finally, even when that work
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Local table of the report types, replaced per organisation.
    /// </summary>
    public class ReportTypesDbRepository : BaseDbRepository<ReportType>
    {
        public ReportTypesDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        public void ReplaceForOrganisation(long organisationId, List<ReportType> reportTypes)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Delete and insert run in one transaction, so a failing insert rolls back the
                // delete and the organisation keeps its old types.
                Connection.RunInTransaction(() =>
                {
                    Connection.Table<ReportType>().Delete(x => x.Organisation == organisationId);
                    Connection.InsertAll(reportTypes);
                });
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<ReportType> GetReportTypes(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // ToList runs the query while the lock is still held.
                return Connection.Table<ReportType>().Where(x => x.Organisation == organisationId).OrderBy(x => x.SortOrder).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
