/*
 * Wraps the activity HTTP API. Each method builds an ApiRequest from a base URL plus an endpoint
 * name, and stamps the token and app version on it through SetHeader. Reads and the delete then
 * send organisation and id values as request parameters, while the writes attach a JSON body
 * serialised from an anonymous object or a request model. Responses that carry data are
 * deserialised with Newtonsoft.Json into the matching model. Write calls that return nothing still
 * await the response text and then discard it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ActivityWebRepository
        : BaseWebRepository
    {
        public ActivityWebRepository(ApiType apiType)
            : base(apiType)
        {
        }

        /// <summary>
        /// Gets the activities
        /// </summary>
        /// <param name="tokenId"></param>
        /// <param name="appVersion"></param>
        /// <param name="organisationId"></param>
        /// <param name="userId">userId to filter the result on (configured to last 90 days)</param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<ActivityListResponse> GetActivities(string tokenId, string appVersion, long organisationId, string userId = null, long? page = null, long? pageSize = null)
        {
            // The endpoint name is appended straight to the base URL, with no separator added
            // here.
            string url = CurrentAzureAPI.Url + "listActivity";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            // organisation is always sent. The user, page and page size filters are added only
            // when given, so a null page or page size leaves the choice to the server. The page
            // size goes out under the name perPage.
            request.Parameters.Add("organisation", organisationId.ToString());
            if (userId != null)
            {
                request.Parameters.Add("assignedUsers", userId);
            }
            if (page != null)
            {
                request.Parameters.Add("page", page.Value.ToString());
            }
            if (pageSize != null)
            {
                request.Parameters.Add("perPage", pageSize.Value.ToString());
            }

            // The body is read as an ActivityListResponse, whose Results list and HasNextPage flag
            // let a caller request page after page.
            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<ActivityListResponse>(jsonString);
        }

        public async Task<List<ActivityComment>> GetActivityComments(string tokenId, string appVersion, long organisationId, long activityId)
        {
            // Comments belong to one activity, so both organisation and activityId are sent, and
            // the body is read as a JSON array.
            string url = CurrentAzureAPI.Url + "listComments";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("activityId", activityId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityComment>>(jsonString);
        }

        public async Task<Activity> GetActivity(string tokenId, string appVersion, long organisationId, long activityId)
        {
            // The same organisation and activityId pair selects one activity, and the body is read
            // as a single object.
            string url = CurrentAzureAPI.Url + "getActivity";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("activityId", activityId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<Activity>(jsonString);
        }


        public async Task UpdateActivity(string tokenId, string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> plans)
        {
            var url = CurrentAzureAPI.Url + "updateActivity";
            var request = new ApiRequest(HttpMethod.Post, url, false);
            SetHeader(request, tokenId, appVersion);
            // The anonymous object's property names become the JSON keys as written. @operator is
            // C#'s escape for a reserved word and is sent as the key "operator" with the fixed
            // value 2. This body carries activityId to identify the activity to change.
            var content = new StringContent(JsonConvert.SerializeObject(new { assignedIssues = assignedIssues, assignedTo = assignedTo, assignedPlans = plans, activityId = activity.ActivityID, priorityCodeId = activity.ActivityPriorityCodeID, statusCodeId = activity.ActivityStatusCodeID, activityTypeId = activity.ActivityTypeCodeID, note = activity.Note, @operator = 2, organisation = activity.Organisation, title = activity.Title, scheduledEndDate = activity.ScheduledEndDate, scheduledStartDate = activity.ScheduledStartDate }), UTF8Encoding.UTF8, "application/json");
            request.CreateContent(content);
            // The response text is awaited but not parsed; callers get only completion, not a
            // result.
            await request.GetStringRespone();
        }

        public async Task<ActivityCreateResponse> CreateActivity(string tokenId, string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> plans)
        {
            string url = CurrentAzureAPI.Url + "createActivity";
            var request = new ApiRequest(HttpMethod.Post, url, false);
            SetHeader(request, tokenId, appVersion);
            // The create body has the same fields as the update body, without activityId and
            // operator. The response is parsed into an ActivityCreateResponse.
            var content = new StringContent(JsonConvert.SerializeObject(new { assignedIssues = assignedIssues, assignedTo = assignedTo, assignedPlans = plans, priorityCodeId = activity.ActivityPriorityCodeID, statusCodeId = activity.ActivityStatusCodeID, activityTypeId = activity.ActivityTypeCodeID, note = activity.Note, organisation = activity.Organisation, title = activity.Title, scheduledEndDate = activity.ScheduledEndDate, scheduledStartDate = activity.ScheduledStartDate }), UTF8Encoding.UTF8, "application/json");
            request.CreateContent(content);

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<ActivityCreateResponse>(jsonString);
        }

        public async Task<List<ActivityPriority>> GetPriorities(string tokenId, string appVersion, long organisationId)
        {
            // Priorities, statuses, types and plans are each fetched as one unpaged list for the
            // organisation.
            string url = CurrentAzureAPI.Url + "listPriorities";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityPriority>>(jsonString);
        }

        public async Task<List<ActivityStatus>> GetStatuses(string tokenId, string appVersion, long organisationId)
        {
            string url = CurrentAzureAPI.Url + "ListStatus";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityStatus>>(jsonString);
        }

        public async Task SetStatuses(string tokenId, string appVersion, long organisationId, long statusCodeID, long activityId)
        {
            string url = CurrentAzureAPI.Url + "batchChangeStatusPriority";
            var request = new ApiRequest(HttpMethod.Post, url, false);
            SetHeader(request, tokenId, appVersion);
            // The batch endpoint takes a list of ids, so the single activity is wrapped in a
            // one-element array.
            var idList = new long[] { activityId };
            // priorityCodeId is cast to long? because an anonymous type member cannot be
            // initialised with an untyped null; the body therefore carries a priority key with no
            // value alongside the status.
            var content = new StringContent(JsonConvert.SerializeObject(new { organisation = organisationId, statusCodeId = statusCodeID, priorityCodeId = (long?)null, activityIds = idList }), Encoding.UTF8, "application/json");
            request.CreateContent(content);

            await request.GetStringRespone();
        }

        public async Task<List<ActivityType>> GetTypes(string tokenId, string appVersion, long organisationId)
        {
            string url = CurrentAzureAPI.Url + "listTypes";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityType>>(jsonString);
        }

        public async Task CreateComment(string tokenId, string appVersion, long organisationId, long activityID, string commentText)
        {
            string url = CurrentAzureAPI.Url + "createComment";
            var request = new ApiRequest(HttpMethod.Post, url, false);
            SetHeader(request, tokenId, appVersion);
            // The comment body carries only the activity, the text and the organisation; the
            // response is not read.
            var content = new StringContent(JsonConvert.SerializeObject(new { activityId = activityID, commentText = commentText, organisation = organisationId }), UTF8Encoding.UTF8, "application/json");
            request.CreateContent(content);

            await request.GetStringRespone();
        }

        public async Task<List<ActivityAttachment>> GetAttachments(string tokenId, string appVersion, long organisationId, long activityId)
        {
            string url = CurrentAzureAPI.Url + "listActivityAttachment";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("activityId", activityId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityAttachment>>(jsonString);
        }

        public async Task<ActivityAttachmentAddResponse> PutAttachment(string tokenId, string appVersion, long organisationId, long activityId, string fileBase64, string fileName, string mimeType)
        {
            // Attachment upload is the one call here that uses CurrentApi instead of
            // CurrentAzureAPI, builds its request with CreateSecuredApiRequest, and uses PUT. The
            // file content arrives already base64-encoded inside PutActivityAttachementRequest.
            string url = CurrentApi.Url + "attachment";
            var request = ApiRequest.CreateSecuredApiRequest(HttpMethod.Put, url, false);
            SetHeader(request, tokenId, appVersion);
            var content = new StringContent(JsonConvert.SerializeObject(new PutActivityAttachementRequest(organisationId, activityId, fileBase64, fileName, mimeType)), UTF8Encoding.UTF8, "application/json");
            request.CreateContent(content);

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<ActivityAttachmentAddResponse>(jsonString);
        }

        public async Task DeleteAttachment(string tokenId, string appVersion, long organisationId, long activityId, long activityAttachmentId)
        {
            string url = CurrentAzureAPI.Url + "deleteActivityAttachment";
            // Deletion uses HTTP DELETE with the three identifiers as request parameters and no
            // body.
            var request = new ApiRequest(HttpMethod.Delete, url, false);
            SetHeader(request, tokenId, appVersion);
            request.Parameters.Add("organisation", organisationId.ToString());
            request.Parameters.Add("activityId", activityId.ToString());
            request.Parameters.Add("attachmentId", activityAttachmentId.ToString());
            await request.GetStringRespone();
        }

        public async Task<ResultPageResponse<ActivityLog>> GetLogs(string tokenId, string appVersion, long organisationId, long activityId, long? page = null, long? pageSize = null)
        {
            string url = CurrentAzureAPI.Url + "listActivityLog";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());
            // Paging is optional, as in GetActivities, and null leaves it to the server;
            // activityId is always added.
            if(page != null)
            {
                request.Parameters.Add("page", page.Value.ToString());
            }
            if (pageSize != null)
            {
                request.Parameters.Add("perPage", pageSize.Value.ToString());
            }
            request.Parameters.Add("activityId", activityId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<ResultPageResponse<ActivityLog>>(jsonString);
        }

        public async Task<List<ActivityPlan>> GetPlans(string tokenId, string appVersion, long organisationId)
        {
            // Plans come back straight from the API, and the caller here does not store them
            // locally.
            string url = CurrentAzureAPI.Url + "listPlans";
            var request = new ApiRequest(HttpMethod.Get, url, false);
            SetHeader(request, tokenId, appVersion);

            request.Parameters.Add("organisation", organisationId.ToString());

            var jsonString = await request.GetStringRespone();
            return JsonConvert.DeserializeObject<List<ActivityPlan>>(jsonString);
        }
    }
}
