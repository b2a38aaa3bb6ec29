/*
 * Stores checklist marks in a local SQLite table, grouped by location and parent control. Each
 * method holds the shared Constants.DbLock around its single query and releases it in finally, so
 * the lock is freed even when the query throws. A mark is identified by ObjectId, ControlId,
 * ParentControlId and LocationId. MarkRequiredChecklist inserts only when that combination is
 * absent, and the clear methods delete either one mark or every mark under a location and parent
 * control.
 */
using Galnolio.DataAccess;
using System.Collections.Generic;
using System.Linq;

using SQLite;

namespace QuaneTo.DataAccess
{
    public class ChecklistRepository : BaseDbRepository<Checklist>, IChecklistRepository
    {
        #region Constructor

        public ChecklistRepository(SQLiteConnection connection) : base(connection)
        {

        }
        #endregion

        #region Public methods

        public void MarkRequiredChecklist(Checklist checklist)
        {
            try
            {
                // The existence check and the insert run under the same lock hold, so another
                // DbLock user cannot insert the same combination between them.
                Constants.DbLock.WaitOne();
                bool answerExists = Connection.Table<Checklist>().Any(x => x.ObjectId == checklist.ObjectId 
                                                                           && x.ControlId == checklist.ControlId
                                                                           && x.ParentControlId == checklist.ParentControlId
                                                                           && x.LocationId == checklist.LocationId);

                // A duplicate is a silent no-op and the stored row keeps its other fields; marking
                // object 5 under control 3, parent 7 and location 2 twice leaves one row.
                if (!answerExists) Connection.Insert(checklist);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public int MarkedRequiredChecklistsCount(long locationId, long parentControlId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Counts across all objects and controls for the pair; three objects marked under
                // parent 7 at location 2 give 3.
                return Connection.Table<Checklist>().Count(x => x.ParentControlId == parentControlId && x.LocationId == locationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<Checklist> MarkedRequiredChecklists(long locationId, long parentControlId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // ToList runs the lazy query while the lock is still held; returning the query
                // itself would run it after Release.
                return Connection.Table<Checklist>().Where(x => x.ParentControlId == parentControlId && x.LocationId == locationId).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void ClearMarkedRequiredChecklists(long locationId, long parentControlId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Removes every mark for the pair; the deleted-row count is discarded, so nothing
                // signals when no row matched.
                Connection.Table<Checklist>().Delete(x => x.ParentControlId == parentControlId && x.LocationId == locationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

       
        
        /// <summary>
        /// Removes only the mark with all four values equal, the same key MarkRequiredChecklist
        /// uses, and does nothing if none exists.
        /// </summary>
        public void ClearMarkedRequiredChecklist(long locationId, long parentControlId, long controlId, long objectId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Connection.Table<Checklist>().Delete(x => x.ObjectId == objectId
                                                          && x.ControlId == controlId
                                                          && x.ParentControlId == parentControlId
                                                          && x.LocationId == locationId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
        #endregion
    }
}
