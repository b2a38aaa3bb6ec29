/*
 * Stores Report rows grouped by report type, with their categories kept in a separate repository
 * on the same connection. Report reads and writes run under the shared database lock. Categories
 * are written and loaded after that lock is released, with one lookup per report on reads.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class ProceduresDbRepository : BaseDbRepository<Report>
    {
        private readonly ReportCategoriesDbRepository _reportCategoriesDbRepository;
        
        public ProceduresDbRepository(SQLite.SQLiteConnection connection) : base(connection)
        {
            _reportCategoriesDbRepository = new ReportCategoriesDbRepository(connection);
        }


        /// <summary>
        /// The non-short-circuit | runs both cleanups even when the first returns true, and reports
        /// true if either did.
        /// </summary>
        public override bool Cleanup()
        {
            return base.Cleanup() | _reportCategoriesDbRepository.Cleanup();
        }

        public void ReplaceDataForPropertyType(long reportTypeId, List<Report> entities)
        {
            // Delete and insert run in one transaction, so the type's reports are either all
            // replaced or, on error, rolled back with the exception rethrown.
            lock (BaseDatabaseLock.DatabaseLock)
            {
                Connection.BeginTransaction();

                try
                {
                    Connection.Table<Report>()
                        .Where(x => x.ReportTypeId == reportTypeId)
                        .Delete();

                    Connection.InsertAll(entities, true);

                    Connection.Commit();
                }
                catch
                {
                    Connection.Rollback();
                    throw;
                }
            }

            // Categories are saved after the report transaction commits and outside the lock, so
            // they are not part of the rollback above.
            var reportCategories = entities.SelectMany(x => x.Categories).ToList();
            _reportCategoriesDbRepository.Persist(reportCategories);
        }

        public List<Report> GetProcedures(long reportTypeId)
        {
            List<Report> procedures;
            
            lock (BaseDatabaseLock.DatabaseLock)
            {
                procedures = Connection.Table<Report>()
                    .Where(x => x.ReportTypeId == reportTypeId)
                    .OrderBy(x => x.SortOrder)
                    .ToList();
            }

            if (procedures == null || procedures.Count == 0)
            {
                return new List<Report>();
            }

            foreach (var procedure in procedures)
            {
                // Each report's categories are loaded by its ReportDocumentId in a separate query,
                // outside the lock.
                procedure.Categories = _reportCategoriesDbRepository.GetCategories(procedure.ReportDocumentId);
            }

            return procedures;
        }

        public Report GetProcedure(long reportDocumentId)
        {
            Report procedure;

            lock (BaseDatabaseLock.DatabaseLock)
            {
                procedure = Connection.Table<Report>()
                    .FirstOrDefault(x => x.ReportDocumentId == reportDocumentId);
            }
            
            // Returns null when no report has that id, without querying categories.
            if (procedure == null)
            {
                return null;
            }

            procedure.Categories = _reportCategoriesDbRepository.GetCategories(procedure.ReportDocumentId).ToArray();

            return procedure;
        }
    }
}
