/*
 * Declares the issue and chat operations, all asynchronous and keyed by an int organisation id
 * rather than the long used by most other repositories. GetIssues pages its results with page and
 * per_page, while GetAllIssues takes the same filters without paging and returns a plain list;
 * both accept an optional cancellation token. Attachments are uploaded as Base64 and come back as
 * a Stream or a thumbnail string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for issues (chat messages), their groups, statuses and attachments.
    /// </summary>
    public interface IChatRepository : IBaseRepository
    {
        Task<ChatGroupsResponse> GetMessageGroups(string appVersion, int organisationId, bool withDeleted = false);
        Task<List<ChatMessageStatusResponse>> GetMessageStatuses(string appVersion, int organisationId, bool withDeleted = false);
        Task<ChatMessageResponse> GetMessage(string appVersion, int caseTransactionId, int organisationId);
        /// <summary>
        /// without_closed defaults to true and has to be passed as false to change it; the nullable
        /// ids narrow by location, process, object and question.
        /// </summary>
        Task<ChatMessageResponseResult> GetIssues(string appVersion, bool myTransaction, int organisationId, int page, int per_page, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false, int? locationId = null, int? processId = null, int? objectId = null, int? questionId = null, CancellationToken? ct = null);
        Task<List<ChatMessageResponse>> GetAllIssues(string appVersion, bool myTransaction, int organisationId, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false, int? locationId = null, int? processId = null, int? objectId = null, int? questionId = null, CancellationToken? ct = null);
        /// <summary>
        /// GetMessages has no cancellation token and, unlike GetIssues, defaults to page 1 with 10
        /// per page.
        /// </summary>
        Task<ChatMessageResponseResult> GetMessages(string appVersion, bool myTransaction, int organisationId, int page = 1, int per_page = 10, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false);
        Task<List<ChatMessageResponse>> GetMessageDetails(string appVersion, int messageId, int organisationId);
        Task<List<ChatMessageAttachmentResponse>> GetMessageAttachments(string appVersion, int messageId, int organisationId);
        Task<Stream> GetAttachmentDetails(string appVersion, int organisationId, string attachmentUrl);
        Task<string> GetAttachmentThumbnail(string appVersion, int organisationId, string attachmentThumbnailUrl);
        Task<ChatMessageAttachmentResponse> PutAttachement(string appVersion, int organisationId, int caseTransactionId, string fileBase64, string filePath);
        Task PutTaskListChanges(string appVersion, PutTaskListRequest taskListRequest);
        /// <summary>
        /// The log text is optional and is passed together with the message.
        /// </summary>
        Task<PutChatMessageResponse> PutMessage(string appVersion, ChatMessageResponse chatMessage, string chatMessageLog = null);
    }
}
