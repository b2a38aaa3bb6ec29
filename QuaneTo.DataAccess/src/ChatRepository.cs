/*
 * Exposes the chat and issue web calls, each behind a session check. Every public method first
 * awaits CheckTokenId, which fills the inherited tokenId and userId fields. It then forwards to a
 * ChatWebRepository built for the API type in settings and passes it that token. The order
 * matters, because reading tokenId before the check would send a missing or expired token. A
 * failed check throws SessionExpireException or RefreshTokenException to the caller before any
 * request is made.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class ChatRepository : BaseRepository, IChatRepository
    {
        /// <summary>
        /// Built once in the constructor from the setting read at that time, so a later ChangeApi
        /// does not affect this instance.
        /// </summary>
        private ChatWebRepository webRepository;

        public ChatRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var type = GetSelectedApi();
            webRepository = new ChatWebRepository(type);
        }


        public async Task<ChatGroupsResponse> GetMessageGroups(string appVersion, int organisationId, bool withDeleted)
        {
            await CheckTokenId();
            // tokenId is read after the await, so the call uses the token that CheckTokenId just
            // refreshed; the methods below follow the same pattern.
            return await webRepository.GetGroups(tokenId, appVersion, organisationId, withDeleted);
        }

        public async Task<List<ChatMessageStatusResponse>> GetMessageStatuses(string appVersion, int organisationId, bool withDeleted)
        {
            await CheckTokenId();
            return await webRepository.GetStatuses(tokenId, appVersion, organisationId, withDeleted);
        }

        public async Task<ChatMessageResponse> GetMessage(string appVersion, int caseTransactionId, int organisationId)
        {
            await CheckTokenId();
            return await webRepository.GetMessage(tokenId, appVersion, caseTransactionId, organisationId);
        }

        /// <summary>
        /// userId is not a parameter: it comes from settings through CheckTokenId and is passed
        /// along with every filter and the optional cancellation token.
        /// </summary>
        public async Task<ChatMessageResponseResult> GetIssues(string appVersion, bool myTransaction, int organisationId, int page, int per_page, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false, int? locationId = null, int? processId = null, int? objectId = null, int? questionId = null, CancellationToken? ct = null)
        {
            await CheckTokenId();

            return await webRepository.GetMessages(tokenId, appVersion, userId, myTransaction, organisationId, page, per_page, status, categoryFilter, without_closed, searchText, assignedToGroup, locationId, processId, objectId, questionId, ct);
        }

        /// <summary>
        /// Requests a single page, page 1 with 50 items, and unwraps its Results; a null response
        /// gives null, not an empty list.
        /// </summary>
        public async Task<List<ChatMessageResponse>> GetAllIssues(string appVersion, bool myTransaction, int organisationId, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false, int? locationId = null, int? processId = null, int? objectId = null, int? questionId = null, CancellationToken? ct = null)
        {
            await CheckTokenId();

            var per_page = 50;
            var page = 1;

            // The ?. guards only a null response object; a null Results list is returned as null.
            return (await webRepository.GetMessages(tokenId, appVersion, userId, myTransaction, organisationId, page, per_page, status, categoryFilter, without_closed, searchText, assignedToGroup, locationId, processId, objectId, questionId, ct))?.Results;
        }

        /// <summary>
        /// Same request as GetIssues, but it passes no location, process, object or question filter
        /// and no cancellation token.
        /// </summary>
        public async Task<ChatMessageResponseResult> GetMessages(string appVersion, bool myTransaction, int organisationId, int page, int per_page, string status = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false)
        {
            await CheckTokenId();

            return await webRepository.GetMessages(tokenId, appVersion, userId, myTransaction, organisationId, page, per_page, status, categoryFilter, without_closed, searchText, assignedToGroup);
        }

        public async Task<List<ChatMessageResponse>> GetMessageDetails(string appVersion, int messageId, int organisationId)
        {
            await CheckTokenId();
            return await webRepository.GetMessageDetails(tokenId, appVersion, messageId, organisationId);
        }

        public async Task<List<ChatMessageAttachmentResponse>> GetMessageAttachments(string appVersion, int messageId, int organisationId)
        {
            await CheckTokenId();
            return await webRepository.GetMessageAttachments(tokenId, appVersion, messageId, organisationId);
        }

        public async Task<Stream> GetAttachmentDetails(string appVersion, int organisationId, string attachmentUrl)
        {
            await CheckTokenId();
            return await webRepository.GetAttachmentDetails(tokenId, appVersion, organisationId, attachmentUrl);
        }

        public async Task<string> GetAttachmentThumbnail(string appVersion, int organisationId, string attachmentThumbnailUrl)
        {
            await CheckTokenId();
            return await webRepository.GetAttachmentThumbnail(tokenId, appVersion, organisationId, attachmentThumbnailUrl);
        }

        /// <summary>
        /// The file content travels as base64 text together with its path, and both are forwarded
        /// unchanged.
        /// </summary>
        public async Task<ChatMessageAttachmentResponse> PutAttachement(string appVersion, int organisationId, int caseTransactionId, string fileBase64, string filePath)
        {
            await CheckTokenId();
            return await webRepository.PutAttachement(tokenId, appVersion, organisationId, caseTransactionId, fileBase64, filePath);
        }

        public async Task PutTaskListChanges(string appVersion, PutTaskListRequest taskListRequest)
        {
            await CheckTokenId();
            await webRepository.PutTaskListChanges(tokenId, appVersion, taskListRequest);
        }

        /// <summary>
        /// chatMessageLog is passed through as a separate string beside the message object.
        /// </summary>
        public async Task<PutChatMessageResponse> PutMessage(string appVersion, ChatMessageResponse chatMessage, string chatMessageLog)
        {
            await CheckTokenId();
            return await webRepository.PutMessage(tokenId, appVersion, chatMessage, chatMessageLog);
        }
    }
}
