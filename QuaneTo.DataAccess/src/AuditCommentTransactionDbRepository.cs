/*
 * Gives read access to stored audit comment transactions: list them all, look one up by its audit
 * comment ID, or count them. Every call takes Constants.DbLock with WaitOne and releases it in
 * finally, even if the query fails.
 */
using Galnolio.DataAccess;
using SQLite;
using System.Linq;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class AuditCommentTransactionDbRepository : BaseDbRepository<AuditCommentTransaction>
    {
        public AuditCommentTransactionDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        public List<AuditCommentTransaction> GetAll()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<AuditCommentTransaction>().ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public AuditCommentTransaction Get(long auditCommentId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // If several rows share the AuditCommentID, only the first match is returned; null
                // when there is none.
                return Connection.Table<AuditCommentTransaction>().FirstOrDefault(x => x.AuditCommentID == auditCommentId);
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
                // Count on a sqlite-net table query runs a COUNT in the database rather than
                // loading the rows.
                return Connection.Table<AuditCommentTransaction>().Count();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
