/*
 * Keeps the local SQLite copy of audits and changes their blocking and closed state. Every method
 * takes the shared Constants.DbLock before it touches the connection and frees it in finally, so
 * these calls never overlap with other code that holds that lock. Lookups go by the audit's LIRID.
 * The block, unblock and close methods each load one audit, change its fields and write it back
 * through the base Update while still holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditDbRepository : BaseDbRepository<Audit>
    {
        public AuditDbRepository(SQLiteConnection connection) : base(connection) { }

        /// <summary>
        /// Returns null when no cached audit has this LIRID.
        /// </summary>
        public Audit Get(long lirID)
        {
            // Release sits in finally so the lock is freed even when the query throws.
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<Audit>().FirstOrDefault(x => x.LIRID == lirID);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// The organisation filter runs inside the SQLite query. The name search runs in memory
        /// afterwards with case-sensitive string.Contains, so "Shelf" finds "Shelf A" but not
        /// "shelf a". A null or empty search text returns the list without name filtering.
        /// </summary>
        public List<Audit> GetAll(long? organisationId = null, string? searchText = null)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<Audit>? q = null;
                if (organisationId != null)
                {
                    q = Connection.Table<Audit>().Where(x => x.Organisation == organisationId.Value).ToList();
                }
                else
                {
                    q = Connection.Table<Audit>().ToList();
                }
                if (q != null && q.Any() && !string.IsNullOrEmpty(searchText))
                {
                    q = q.Where(x => x.Name.Contains(searchText)).ToList();
                }

                return q;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// This deletes the organisation's stored audits.
        /// </summary>
        public void Remove(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // This is one delete statement, so audits of other organisations are not touched.
                Connection.Table<Audit>().Delete(x => x.Organisation == organisationId);

            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void UnblockAudit(long auditId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Audit? q = Connection.Table<Audit>().FirstOrDefault(x => x.LIRID == auditId);
                // If no audit with this LIRID is cached, nothing is written.
                if (q != null)
                {
                    q.BlockedForUser = null;
                    Update(q);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Stores the id of the user the audit is blocked for. UnblockAudit and CloseAudit set this
        /// field back to null.
        /// </summary>
        public void BlockAudit(long auditId, long userId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Audit? q = Connection.Table<Audit>().FirstOrDefault(x => x.LIRID == auditId);
                if (q != null)
                {
                    q.BlockedForUser = userId;
                    Update(q);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Closing sets IsClosed and clears any block in the same update.
        /// </summary>
        public void CloseAudit(long auditId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Audit? q = Connection.Table<Audit>().FirstOrDefault(x => x.LIRID == auditId);
                if (q != null)
                {
                    q.BlockedForUser = null;
                    q.IsClosed = true;
                    Update(q);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
