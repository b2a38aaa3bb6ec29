/*
 * Stores report categories keyed by their parent report document. It replaces each parent's full
 * set in one transaction and reads a parent's set back as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class ReportCategoriesDbRepository : BaseDbRepository<ReportCategories>
    {
        public ReportCategoriesDbRepository(SQLite.SQLiteConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Deletes all stored categories of every parent in the batch before inserting, so
        /// categories dropped on the server disappear; an empty batch deletes nothing.
        /// </summary>
        public override void Persist(List<ReportCategories> entities)
        {
            try
            {
                // Distinct collapses repeated parents; for example, three categories under report
                // 7 give one id.
                var parentsIds = entities.Select(x => x.ParentReportDocumentId).Distinct();

                lock (BaseDatabaseLock.DatabaseLock)
                {
                    Connection.BeginTransaction();

                    try
                    {
                        // The delete and the inserts share one transaction, so a failed insert
                        // rolls the old categories back in.
                        Connection.Table<ReportCategories>().Where(x => parentsIds.Contains(x.ParentReportDocumentId)).Delete();

                        foreach (var entity in entities)
                        {
                            Connection.InsertOrReplace(entity);
                        }

                        Connection.Commit();
                    }
                    catch
                    {
                        Connection.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is written to the console and not rethrown, so callers such as
                // ProceduresDbRepository carry on as if the write had succeeded.
                Console.WriteLine(e);
            }
        }

        public ReportCategories[] GetCategories(long reportDocumentId)
        {
            ReportCategories[] categories;
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // A parent with no categories yields an empty array, not null.
                categories = Connection.Table<ReportCategories>().Where(x => x.ParentReportDocumentId == reportDocumentId).ToArray();
            }

            return categories;
        }
    }
}
