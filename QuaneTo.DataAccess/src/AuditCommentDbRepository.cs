/*
 * Reads and deletes locally stored audit comments keyed by their LIRID value. Each method takes
 * Constants.DbLock with WaitOne before its query and releases it in a finally block, so the lock
 * is returned even when the query throws.
 */
using Galnolio.DataAccess;
using SQLite;
using System.Linq;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    public class AuditCommentDbRepository : BaseDbRepository<AuditComment>
    {
        public AuditCommentDbRepository(SQLiteConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Returns every comment for one LIRID, or an empty list when there are none.
        /// </summary>
        public List<AuditComment> GetAll(long lirid)
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<AuditComment>().Where(x => x.LIRID == lirid).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public AuditComment Get(long id)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Returns null when no comment has that ID.
                return Connection.Table<AuditComment>().FirstOrDefault(x => x.ID == id);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Remove(long lirID)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Deletes every comment attached to the given LIRID in a single statement.
                Connection.Table<AuditComment>().Delete(x => x.LIRID == lirID);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Cleanup(List<long> existingLIRIDs)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // A null or empty list deletes nothing instead of clearing the table. Otherwise,
                // rows whose LIRID is not listed are removed. For example, with {1, 2}, a comment
                // on LIRID 3 is deleted and those on 1 and 2 stay.
                if (existingLIRIDs != null && existingLIRIDs.Any())
                {
                    Connection.Table<AuditComment>().Delete(x => !existingLIRIDs.Contains(x.LIRID));
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
