/*
 * Fetches handbook procedures from the web layer, flattens their parent–child tree into Report
 * rows and stores them through ProceduresDbRepository. It also passes attachment, PDF and
 * full-plan downloads straight through. Web calls await CheckTokenId before the tokenId field is
 * read. Local reads run on the thread pool, so the database lock is not taken on the caller's
 * thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    public class ProceduresRepository : BaseRepository, IProceduresRepository
    {
        private readonly ProceduresWebRepository _webRepository;
        private readonly ProceduresDbRepository _proceduresDbRepository;

        public ProceduresRepository(SQLite.SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var apiType = GetSelectedApi();
            _webRepository = new ProceduresWebRepository(apiType);
            _proceduresDbRepository = new ProceduresDbRepository(connection);
        }

        public async Task<List<ProcedureAttachment>> GetAttachmentsForProcedure(long reportDocumentId, string appVersion,
                string organisationId)
        {
            await CheckTokenId().ConfigureAwait(false);

            return await _webRepository.GetProcedureAttachments(reportDocumentId, tokenId, appVersion, organisationId)
                .ConfigureAwait(false);
        }

        public async Task<Stream> GetPdfFile(string organisationId, long reportTypeId, long reportDocumentId, string appVersion)
        {
            await CheckTokenId();

            return await _webRepository.GetPdfFile(reportTypeId, reportDocumentId, tokenId, appVersion, organisationId)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Flattens the procedure tree: each node with related reports queues a fetch of its
        /// children, tagged with its id as parent.
        /// </summary>
        public async Task FetchProcedures(long reportTypeId, string appVersion, string organisationId)
        {
            await CheckTokenId();

            var proceduresResponses = await _webRepository
                .FetchProcedures(reportTypeId, tokenId, appVersion, organisationId)
                .ConfigureAwait(false);

            // A ConcurrentQueue is used because a child fetch can enqueue its own children from
            // whichever thread its continuation runs on, while the loop below is dequeuing.
            var tasks = new ConcurrentQueue<Task<IEnumerable<Report>>>();
            tasks.Enqueue(ProjectReports(proceduresResponses, null));
            // WhenAll waits only for the root task; child tasks enqueued later are awaited one by
            // one in the dequeue loop, which keeps going while deeper levels add more.
            await Task.WhenAll(tasks);

            var reports = new List<Report>();

            // The loop cannot end early: every task enqueues its children before it completes, so
            // once a task has been awaited its descendants are already queued. For example, root
            // items A (with related reports) and B queue A's fetch. Awaiting that fetch yields A1
            // and A2 with parent A, and if A1 has related reports, its fetch is queued before A's
            // task finishes.
            while (tasks.TryDequeue(out var response))
            {
                var subReports = await response;
                reports.AddRange(subReports);
            }
            
            // The whole tree is stored in one replace, so a failed child fetch throws before
            // anything local is deleted.
            _proceduresDbRepository.ReplaceDataForPropertyType(reportTypeId, reports);

            Task<IEnumerable<Report>> ProjectReports(List<ProceduresResponse> proceduresResponses, long? parentId)
            {
                var resArr = new List<Report>();

                foreach (var procedure in proceduresResponses)
                {
                    var report = new Report(procedure)
                    {
                        ParentReportDocumentId = parentId
                    };

                    // Items with a null or empty related list are leaves and start no further
                    // fetch.
                    if (procedure.RelatedReports?.Any() == true)
                    {
                        // ProcessSubReports starts its web call at once, so sibling subtrees are
                        // fetched concurrently.
                        tasks.Enqueue(ProcessSubReports(procedure));
                    }

                    resArr.Add(report);
                }

                return Task.FromResult(resArr.AsEnumerable());
            }

            async Task<IEnumerable<Report>> ProcessSubReports(ProceduresResponse procedure)
            {
                var subProcedures = await _webRepository
                    .FetchSubProcedures(reportTypeId, procedure.ReportDocumentId, tokenId, appVersion, organisationId);

                return await ProjectReports(subProcedures, procedure.ReportDocumentId);
            }
        }

        public async Task<List<Report>> GetProcedures(long reportTypeId)
        {
            // Returns an empty list, not null, when the type has no stored reports.
            return await Task.Run(() => _proceduresDbRepository.GetProcedures(reportTypeId)).ConfigureAwait(false);
        }

        public async Task<Report> GetProcedure(long reportDocumentId)
        {
            // Returns null when no stored report has the id.
            return await Task.Run(() => _proceduresDbRepository.GetProcedure(reportDocumentId)).ConfigureAwait(false);
        }

        public async Task<Stream> FetchFullPlans(string appVersion, string organisationId)
        {
            await CheckTokenId();

            return await _webRepository.FetchFullPlans(tokenId, appVersion, organisationId);
        }

        public void ClearData()
        {
            // Cleans both the report table and the report-category table.
            _proceduresDbRepository.Cleanup();
        }
    }
}
