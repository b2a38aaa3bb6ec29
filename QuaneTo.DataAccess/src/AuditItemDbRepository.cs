/*
 * Stores the items of each audit, keyed by the audit's LIRID, and every method holds the shared
 * Constants.DbLock. Items are read and removed one audit at a time. Counted quantities are copied
 * in from requests, matched on StatusIdentifier. Cleanup removes the items of audits that are not
 * in a given list of LIRIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class AuditItemDbRepository : BaseDbRepository<AuditItem>
    {
        public AuditItemDbRepository(SQLiteConnection connection) : base(connection) { }

        /// <summary>
        /// Returns every item of the audit, or an empty list when none are cached.
        /// </summary>
        public List<AuditItem> Get(long lirID)
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Connection.Table<AuditItem>().Where(x => x.LIRID == lirID).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Deletes all items of one audit in a single statement.
        /// </summary>
        public void Remove(long lirID)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Connection.Table<AuditItem>().Delete(x => x.LIRID == lirID);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Loads only those items of the audit whose StatusIdentifier appears in the requests. It
        /// copies each matching request's InventoryQTY onto InventoryQuantity and writes them all
        /// in one Update. Example: requests for identifiers 7 (qty 3) and 9 (qty 0) change items 7
        /// and 9 and leave item 11 unchanged. When two requests share an identifier, the first one
        /// wins.
        /// </summary>
        public void UpdateInventoryQTY(long auditId, List<AuditItemRequest> auditItemRequests)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<long> statusIdentifiers = auditItemRequests.Select(x => x.StatusIdentifier).ToList();
                List<AuditItem>? q = Connection.Table<AuditItem>().Where(x => x.LIRID == auditId && statusIdentifiers.Contains(x.StatusIdentifier)).ToList();
                if(q != null && q.Any())
                {
                    foreach(AuditItem itemToUpdate in q)
                    {
                        AuditItemRequest? item = auditItemRequests.FirstOrDefault(x => x.StatusIdentifier == itemToUpdate.StatusIdentifier);
                        if (item != null)
                            itemToUpdate.InventoryQuantity = item.InventoryQTY;
                    }
                    Update(q);
                }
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
                // With an empty list every row would pass the negated Contains test below and be
                // deleted, so a null or empty list leaves the table unchanged.
                if (existingLIRIDs != null && existingLIRIDs.Any())
                    Connection.Table<AuditItem>().Delete(x => !existingLIRIDs.Contains(x.LIRID));
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
