/*
 * Gives read access, under the shared Constants.DbLock, to the queued audit report and close
 * transactions: the full list, used for replay, and the number of queued rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditReportTransactionDbRepository : BaseDbRepository<AuditReportTransaction>
    {
        public AuditReportTransactionDbRepository(SQLiteConnection connection) : base(connection) { }

        public List<AuditReportTransaction> GetAll()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<AuditReportTransaction>().ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public int Count()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<AuditReportTransaction>().Count();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
