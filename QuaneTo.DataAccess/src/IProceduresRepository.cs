/*
 * Fetches the procedures of a report type, then reads them, or one by document id, without an app
 * version; attachments, PDFs and full plans come from asynchronous calls, the last two as Streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the procedures (report documents) and their files.
    /// </summary>
    public interface IProceduresRepository : IBaseRepository
    {
        Task<List<ProcedureAttachment>> GetAttachmentsForProcedure(long reportDocumentId, string appVersion, string organisationId);
        /// <summary>
        /// Unlike the other methods, GetPdfFile takes organisationId before appVersion; both are
        /// strings, so swapped arguments still compile.
        /// </summary>
        Task<Stream> GetPdfFile(string organisationId, long reportTypeId, long reportDocumentId, string appVersion);
        Task FetchProcedures(long reportTypeId, string appVersion, string organisationId);
        Task<List<Report>> GetProcedures(long reportTypeId);
        Task<Report> GetProcedure(long reportDocumentId);
        Task<Stream> FetchFullPlans(string appVersion, string organisationId);
        void ClearData();
    }
}
