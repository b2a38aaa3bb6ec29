/*
 * Declares the audit operations; here the organisation id comes before the app version, the
 * reverse of the activity contract. Reports and comment changes are made by synchronous methods
 * that take no app version, and each kind has a Send method taking only the app version plus a
 * count of what is waiting. FetchAudit returns a nullable audit, while GetAudit returns a non-null
 * one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for audits, their items and comments, with the queued report and comment transactions.
    /// </summary>
    public interface IAuditRepository : IBaseRepository
    {
        Task<List<AuditCategoryResponse>> GetCategories(long organisationId, string appVersion);
        Task<List<AuditSupplierResponse>> GetSuppliers(long organisationId, string appVersion);
        Task<Audit> CreateAudit(long organisationId, string appVersion, string name, List<long> categories, List<string> suppliers, long locationId, DateTime? endDate = null);
        Task<AuditItem> ExtendAudit(long organisationId, string appVersion, long id, string gtin, long locationId);
        Task FetchAudits(long organisationId, string appVersion, long locationId);
        /// <summary>
        /// Both filters are optional, and the returned list is itself nullable, so callers check it
        /// for null before iterating.
        /// </summary>
        List<Audit>? GetAudits(long? organisationId = null, string? searchText = null);
        Task<Audit?> FetchAudit(long organisationId, string appVersion, long id);
        Task<Audit> GetAudit(long organisationId, string appVersion, long id);
        /// <summary>
        /// GenerateAuditReport takes no app version, so sending is left to
        /// SendAuditReportTransactions, and GetAuditReportTransactionsCount tells how many are
        /// waiting.
        /// </summary>
        void GenerateAuditReport(long organisationId, long auditId, List<AuditItemRequest> auditItemRequests);
        Task SendAuditReportTransactions(string appVersion);
        int GetAuditReportTransactionsCount();
        Task ChangeStockQuantity(long organisationId, string appVersion, long auditId, long statusIdentifier, int stockQty);
        void CloseAudit(long organisationId, long auditId, string uniqueID, long lirilID);
        Task BlockAuditForUser(long organisationId, string appVersion, long auditId, long userId);
        Task UnblockAudit(long organisationId, string appVersion, long auditId);
        AuditComment AddComment(long organisationId, long userId, long auditId, string comment);
        AuditComment EditComment(long organisationId, long auditId, long commentId,string comment, long id);
        List<AuditComment> GetComments(long auditId);
        void DeleteComment(long organisationId, long auditId, long commentId, long id);
        Task<List<AuditComment>> FetchComments(long organisationId, string appVersion, long auditId);
        int GetAuditCommentTransactionsCount();
        Task SendAuditCommentTransactions(string appVersion);
    }
}
