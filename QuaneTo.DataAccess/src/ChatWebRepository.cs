/*
 * Wraps the chat and case-transaction endpoints of the web service. Each method builds a secured
 * ApiRequest against CurrentApi.Url, adds headers through the versioned SetHeader overload, adds
 * query parameters or a JSON body, awaits GetStringRespone and deserializes the text with
 * Newtonsoft.Json. The token and app version are passed into every call and nothing is cached
 * between calls, so the caller supplies a current token on each request. The two attachment
 * readers take two steps: first they fetch a blob token from the service, then they append it to
 * the attachment address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuaneTo.DataAccess
{
    public class ChatWebRepository : BaseWebRepository
    {
        /// <summary>
        /// Only forwards apiType. CurrentApi is resolved in the base constructor, so every URL
        /// built here points at that one API for the instance's lifetime.
        /// </summary>
        public ChatWebRepository(ApiType apiType) : base(apiType)
        {
        }

        #region GET requests for chatmessages
        /// <summary>
        /// Booleans are sent lowercase ("true"/"false") because bool.ToString gives "True"/"False".
        /// </summary>
        public async Task<ChatGroupsResponse> GetGroups(string tokenId, string appVersion, int organisationId, bool withDeleted)
        {
            var url = $"{CurrentApi.Url}group/userGroups";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("with_deleted", withDeleted.ToString().ToLower());

            // No error handler is set here, so any mismatch between the JSON and
            // ChatGroupsResponse throws. A body of "null" yields a null result.
            return JsonConvert.DeserializeObject<ChatGroupsResponse>(await request.GetStringRespone());
        }

        public async Task<List<ChatMessageStatusResponse>> GetStatuses(string tokenId, string appVersion, int organisationId, bool withDeleted)
        {
            // Takes the same organisation and with_deleted pair as GetGroups, but the body is read
            // as a bare JSON array.
            var url = $"{CurrentApi.Url}casestatus";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("with_deleted", withDeleted.ToString().ToLower());

            return JsonConvert.DeserializeObject<List<ChatMessageStatusResponse>>(await request.GetStringRespone());
        }

        public async Task<ChatMessageResponse> GetMessage(string tokenId, string appVersion, int caseTransactionId, int organisationId)
        {
            var url = $"{CurrentApi.Url}casetransaction";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("case_transaction_id", caseTransactionId.ToString());

            // Deserialization errors are ignored only for a member named GUID; any other error
            // still throws.
            var response = JsonConvert.DeserializeObject<ChatMessageResponseResult>(await request.GetStringRespone(), new JsonSerializerSettings
            {
                Error = HandleDeserializationError
            });

            // The null-conditional chain returns null instead of throwing when the body, or its
            // Results, is missing. Only the first result is kept if several arrive.
            return response?.Results?.FirstOrDefault();
        }

        /// <summary>
        /// userId is used only when neither assignedToGroup nor myTransaction is set. With
        /// assignedToGroup true, neither user filter is sent.
        /// </summary>
        public async Task<ChatMessageResponseResult> GetMessages(string tokenId, string appVersion, string userId, bool myTransaction, int organisationId, int page, int per_page, string stataus = null, List<string> categoryFilter = null, bool without_closed = true, string searchText = null, bool assignedToGroup = false, int? locationId = null, int? processId = null, int? objectId = null, int? questionId = null, CancellationToken? ct = null)
        {
            var url = $"{CurrentApi.Url}casetransaction";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, true);

            SetHeader(request, tokenId, appVersion);

            // A null categoryFilter leaves jsonCategories null, so category_filter is left out
            // below.
            var jsonCategories = categoryFilter != null ? JsonConvert.SerializeObject(categoryFilter) : null;

            // Traced: assignedToGroup false and myTransaction true sends my_transactions=true.
            // assignedToGroup false and myTransaction false sends assigned_user_id with the given
            // userId.
            if (!assignedToGroup)
            {
                if (myTransaction)
                {
                    // Inside this branch myTransaction is always true, so the value sent is always
                    // "true".
                    request.Parameters.Add("my_transactions", myTransaction.ToString().ToLower());
                }
                else
                {
                    request.Parameters.Add("assigned_user_id", userId);
                }
            }
  
            if (!string.IsNullOrEmpty(searchText))
            {
                // mobile_search is set only together with a non-empty global_filter.
                request.Parameters.Add("mobile_search", 1.ToString());
                request.Parameters.Add("global_filter", searchText);
            }

            if (!string.IsNullOrEmpty(jsonCategories))
            {
                // Categories go as one JSON array string, for example ["A","B"]. An empty list
                // still sends "[]".
                request.Parameters.Add("category_filter", jsonCategories);
            }

            // without_closed follows the argument, which defaults to true, while
            // with_closed_14days_issues is always sent as "true".
            request.Parameters.Add("without_closed", without_closed.ToString().ToLower());
            request.Parameters.Add("with_closed_14days_issues", "true");
            request.Parameters.Add("orderBy", "LogDate");
            // Sends "-1" together with orderBy LogDate.
            request.Parameters.Add("orderMethod", (-1).ToString());
            request.Parameters.Add("organisation", organisationId.ToString());
            // page and per_page are not checked here; zero or negative values reach the server as
            // they stand.
            request.Parameters.Add("page", page.ToString());
            request.Parameters.Add("per_page", per_page.ToString());
            
            // An empty string is treated like null, so no status filter is sent.
            if (!string.IsNullOrEmpty(stataus))
            {
                request.Parameters.Add("status", stataus);
            }

            // Each nullable id is sent as its digits, for example 42 becomes "42". Note the key
            // names: processId goes under control_id and questionId under questions_id.
            if (locationId != null)
            {
                request.Parameters.Add("location_id", locationId.ToString());
            }

            if (processId != null)
            {
                request.Parameters.Add("control_id", processId.ToString());
            }

            if (objectId != null)
            {
                request.Parameters.Add("object_id", objectId.ToString());
            }

            if (questionId != null)
            {
                request.Parameters.Add("questions_id", questionId.ToString());
            }

            // Only this call passes a cancellation token on to GetStringRespone; ct may itself be
            // null. The same GUID-only error handler as in GetMessage applies.
            return JsonConvert.DeserializeObject<ChatMessageResponseResult>(await request.GetStringRespone(null, ct), new JsonSerializerSettings
            {
                Error = HandleDeserializationError
            });
        }

        /// <summary>
        /// Uses the same endpoint and parameters as GetMessage but deserializes straight into a
        /// list, with no error handler, so any mismatch throws.
        /// </summary>
        public async Task<List<ChatMessageResponse>> GetMessageDetails(string tokenId, string appVersion, int messageId, int organisationId)
        {
            var url = $"{CurrentApi.Url}casetransaction";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("case_transaction_id", messageId.ToString());
            request.Parameters.Add("organisation", organisationId.ToString());

            return JsonConvert.DeserializeObject<List<ChatMessageResponse>>(await request.GetStringRespone());
        }

        public async Task<List<ChatMessageAttachmentResponse>> GetMessageAttachments(string tokenId, string appVersion, int messageId, int organisationId)
        {
            // Returns attachment metadata only; downloading the contents goes through
            // GetAttachmentDetails or GetAttachmentThumbnail.
            var url = $"{CurrentApi.Url}getattachments";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("case_transaction_id", messageId.ToString());
            request.Parameters.Add("organisation", organisationId.ToString());

            return JsonConvert.DeserializeObject<List<ChatMessageAttachmentResponse>>(await request.GetStringRespone());
        }

        public async Task<Stream> GetAttachmentDetails(string tokenId, string appVersion, int organisationId, string attachmentUrl)
        {
            // Get a blob access token
            var url = $"{CurrentApi.Url}blob";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());

            // If the body deserializes to null, reading Token on the next line throws
            // NullReferenceException.
            var attachmentBlobResponse = JsonConvert.DeserializeObject<ChatMessageAttachmentBlobResponse>(await request.GetStringRespone());
            // The blob token is appended as the whole query string, so attachmentUrl must not
            // already contain one.
            var injectedUrl = attachmentUrl + "?" + attachmentBlobResponse.Token;

            // A new HttpClient is created for each download and is never disposed here.
            var httpClient = new HttpClient();
            // GetStreamAsync throws HttpRequestException on a non-success status. On success the
            // caller owns the returned stream and should dispose it.
            var fileStream = await httpClient.GetStreamAsync(injectedUrl);

            return fileStream;
        }

        /// <summary>
        /// Downloads nothing. It returns the signed address, for example thumbUrl + "?" + token,
        /// for the caller to load later.
        /// </summary>
        public async Task<string> GetAttachmentThumbnail(string tokenId, string appVersion, int organisationId, string attachmentThumbnailUrl)
        {
            // Get a blob access token
            var url = $"{CurrentApi.Url}blob";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url, false);

            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());

            var attachmentBlobResponse = JsonConvert.DeserializeObject<ChatMessageAttachmentBlobResponse>(await request.GetStringRespone());
            // Like GetAttachmentDetails, this appends the token as the whole query string, so
            // attachmentThumbnailUrl must not already carry one.
            var injectedUrl = attachmentThumbnailUrl + "?" + attachmentBlobResponse.Token;

            return injectedUrl;
        }
        #endregion

        #region PUT requests for chatmessages
        public async Task<ChatMessageAttachmentResponse> PutAttachement(string tokenId, string appVersion, int organisationId, int caseTransactionId, string fileBase64, string filePath)
        {
            // The attachment is sent as a JSON PUT body, with the file contents inline as base64
            // rather than as a multipart upload.
            var url = $"{CurrentApi.Url}attachment";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url, false);

            SetHeader(request, tokenId, appVersion);
            // The file name and MIME type both come from filePath; its contents arrive separately
            // as base64.
            string dataJsonString = JsonConvert.SerializeObject(new PutAttachementRequest(organisationId, caseTransactionId, fileBase64, Path.GetFileName(filePath), MimeTypeHelper.GetMimeType(filePath)));
            StringContent content = new StringContent(dataJsonString, Encoding.UTF8, "application/json");
                   request.CreateContent(content);

            return JsonConvert.DeserializeObject<ChatMessageAttachmentResponse>(await request.GetStringRespone());
        }

        public async Task<PutChatMessageResponse> PutMessage(string tokenId, string appVersion, ChatMessageResponse chatMessage, string chatMessageLog)
        {
            // Same resource as the GET calls, written with a different case, "caseTransaction".
            var url =  $"{CurrentApi.Url}caseTransaction";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url, false);

            SetHeader(request, tokenId, appVersion);

            string dataJsonString;
            // A null or empty log selects the request type without a log field.
            if (String.IsNullOrEmpty(chatMessageLog))
            {
                // Both trailing constructor arguments are false in either branch, so the only
                // difference between the two bodies is whether a log field is present.
                dataJsonString = JsonConvert.SerializeObject(new PutChatMessageRequest(chatMessage, false, false));
            }
            else
            {
                dataJsonString = JsonConvert.SerializeObject(new PutChatMessageWithLogRequest(chatMessage, chatMessageLog, false, false));
            }
            
            var content = new StringContent(dataJsonString, Encoding.UTF8, "application/json");
            request.CreateContent(content);

            return JsonConvert.DeserializeObject<PutChatMessageResponse>(await request.GetStringRespone());
        }

        public async Task<PutChatMessageResponse> PutTaskListChanges(string tokenId, string appVersion, PutTaskListRequest taskListRequest)
        {
            // taskListRequest is serialized exactly as given, with no mapping or checks.
            var url = $"{CurrentApi.Url}caseTransaction/categories";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url, false);

            SetHeader(request, tokenId, appVersion);
            string dataJsonString = JsonConvert.SerializeObject(taskListRequest);
            StringContent content = new StringContent(dataJsonString, Encoding.UTF8, "application/json");
            request.CreateContent(content);

            // Reuses the PutChatMessage response type for the categories update.
            return JsonConvert.DeserializeObject<PutChatMessageResponse>(await request.GetStringRespone());
        }
        #endregion

        /// <summary>
        /// Marks an error handled only when the failing member is exactly "GUID". A null Member
        /// throws NullReferenceException inside the handler.
        /// </summary>
        private void HandleDeserializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            var currentError = errorArgs.ErrorContext.Error.Message;
            // When Handled is set true, Json.NET skips the failing member and goes on with the
            // rest; when false, the original exception leaves DeserializeObject. The comparison is
            // case-sensitive, so "Guid" is not handled.
            errorArgs.ErrorContext.Handled = errorArgs.ErrorContext.Member.Equals("GUID");
        }
    }
}
