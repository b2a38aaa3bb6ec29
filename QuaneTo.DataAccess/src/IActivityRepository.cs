/*
 * Declares the activity operations. Calls that take an app version are asynchronous, while
 * GetActivities, GetPriorities, GetStatuses and GetTypes are synchronous, take only an
 * organisation id, and each pairs with a Fetch method on the same topic that returns no data.
 * Comments, attachments, logs and plans come back directly from their asynchronous calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for activities, their comments, attachments, logs and plans, and the cached priorities, statuses and types.
    /// </summary>
    public interface IActivityRepository : IBaseRepository
    {
        /// <summary>
        /// CreateActivity and UpdateActivity take the same three request lists for linked issues,
        /// users and plans, so a change to what an activity links to touches both signatures.
        /// </summary>
        Task<ActivityCreateResponse> CreateActivity(string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> assignedPlans);
        Task CreateComment(string appVersion, long organisationId, long activityID, string commentText);
        Task FetchActivities(string appVersion, long organisationId, string userId);
        List<Activity> GetActivities(long organisationId);
        Task<Activity> GetActivity(string appVersion, long organisationId, long activityId);
        Task<List<ActivityComment>> GetActivityComments(string appVersion, long organisationId, long activityId);
        Task FetchPriorities(string appVersion, long organisationId);
        List<ActivityPriority> GetPriorities(long organisationId);
        Task FetchStatuses(string appVersion, long organisationId);
        List<ActivityStatus> GetStatuses(long organisationId);
        Task SetStatuses(string appVersion, long organisationId, long statusCodeID, long activityId);
        Task FetchTypes(string appVersion, long organisationId);
        List<ActivityType> GetTypes(long organisationId);
        Task UpdateActivity(string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> assignedPlans);
        Task<List<ActivityAttachment>> GetAttachments(string appVersion, long organisationId, long activityId);
        /// <summary>
        /// The file is sent as a Base64 string, with its name and MIME type as separate arguments;
        /// MimeTypeHelper.GetMimeType(fileName) derives that type from the extension.
        /// </summary>
        Task<ActivityAttachmentAddResponse> AddAttachment(string appVersion, long organisationId, long activityId, string fileBase64, string fileName, string mimeType);
        Task DeleteAttachment(string appVersion, long organisationId, long activityId, long activityAttachmentId);
        /// <summary>
        /// Both paging values are optional and may be left null.
        /// </summary>
        Task<ResultPageResponse<ActivityLog>> GetLogs(string appVersion, long organisationId, long activityId, long? page = null, long? pageSize = null);
        Task<List<ActivityPlan>> GetPlans(string appVersion, long organisationId);
    }
}
