using System;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Combines the web API with the local cache; every web call refreshes the token first.
    /// </summary>
    public class ActivityRepository : BaseRepository, IActivityRepository
    {
        private ActivityWebRepository webRepository;
        private ActivityDbRepository activityDbRepository;
        private ActivityPriorityDbRepository activityPriorityDbRepository;
        private ActivityStatusDbRepository activityStatusDbRepository;
        private ActivityTypeDbRepository activityTypeDbRepository;

        public ActivityRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            // The API is chosen once here; later changes to the selection do not affect this
            // instance.
            var api = GetSelectedApi();
            webRepository = new ActivityWebRepository(api);
            this.activityDbRepository = new ActivityDbRepository(connection);
            this.activityPriorityDbRepository = new ActivityPriorityDbRepository(connection);
            this.activityStatusDbRepository = new ActivityStatusDbRepository(connection);
            this.activityTypeDbRepository = new ActivityTypeDbRepository(connection);
        }

        /// <summary>
        /// Create a new activity
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="activity">Activity to create</param>
        /// <returns>The created activity</returns>
        public async Task<ActivityCreateResponse> CreateActivity(string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> assignedPlans)
        {
            // CheckTokenId must run before each web call because the calls read the tokenId field
            // it maintains.
            await CheckTokenId().ConfigureAwait(false);

            return await webRepository.CreateActivity(tokenId, appVersion, activity, assignedIssues, assignedTo, assignedPlans).ConfigureAwait(false);
        }
        /// <summary>
        /// Adds a comment to an existing activity.
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">Authenticated organisation context</param>
        /// <param name="activityID">The ID of the activity to add the comment</param>
        /// <param name="commentText">Text of the comment to add</param>
        public async Task CreateComment(string appVersion, long organisationId, long activityID, string commentText)
        {
            await CheckTokenId().ConfigureAwait(false);

            await webRepository.CreateComment(tokenId, appVersion, organisationId, activityID, commentText).ConfigureAwait(false);
        }
        /// <summary>
        /// Fetches the activities from the api, storing them in the local database
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="userId">ID of the currently logged in user (current authenticated tokenId context)</param>
        public async Task FetchActivities(string appVersion, long organisationId, string userId)
        {
            // Pages are requested from 1 upward until the server reports no next page or returns
            // an empty page.
            await CheckTokenId().ConfigureAwait(false);

            var results = new List<Activity>();

            bool hasMorePages = true;
            int page = 1;

            do
            {
                var list = await webRepository.GetActivities(tokenId, appVersion, organisationId, userId, page).ConfigureAwait(false);
                if (list != null && list.Results != null && list.Results.Any())
                {
                    results.AddRange(list.Results);
                    // HasNextPage is only trusted when the page had results; an empty page always
                    // ends the loop.
                    hasMorePages = list.HasNextPage;
                }
                else
                {
                    hasMorePages = false;
                }
                page++;
            }
            while (hasMorePages);

            // The cache is cleared only after all pages downloaded, so a failure mid-paging leaves
            // the previous cache intact; a successful fetch of zero activities leaves it empty.
            activityDbRepository.Cleanup();
            if (results != null && results.Any())
            {
                activityDbRepository.Insert(results);
            }
        }

        /// <summary>
        /// Queries the local database for activiteis
        /// </summary>
        /// <param name="organisationId">Organisation context</param>
        /// <returns>List of Activities</returns>
        public List<Activity> GetActivities(long organisationId)
        {
            // Reads only the local cache; call FetchActivities first to populate it.
            return activityDbRepository.GetAll(organisationId);
        }

        /// <summary>
        /// Gets a specific activity
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="activityId">The ActivityId to be fetched</param>
        /// <returns>The Activity of the specified Id</returns>
        public async Task<Activity> GetActivity(string appVersion, long organisationId, long activityId)
        {
            await CheckTokenId().ConfigureAwait(false);

            // Not cached; each call goes to the server.
            return await webRepository.GetActivity(tokenId, appVersion, organisationId, activityId).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets activity comments for an activity
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="activityId">The ActivityId to be fetched</param>
        /// <returns>List of comments</returns>
        public async Task<List<ActivityComment>> GetActivityComments(string appVersion, long organisationId, long activityId)
        {
            await CheckTokenId().ConfigureAwait(false);

            return await webRepository.GetActivityComments(tokenId, appVersion, organisationId, activityId).ConfigureAwait(false);
        }
       
        /// <summary>
        /// Fetches and stores in the local database the listing of priorities (link to Statuscode values) available for activities in the specified organisation
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public async Task FetchPriorities(string appVersion, long organisationId)
        {
            await CheckTokenId().ConfigureAwait(false);

            var results = await webRepository.GetPriorities(tokenId, appVersion, organisationId).ConfigureAwait(false);

            // A successful fetch replaces the whole priority cache, and an empty or null result
            // leaves it empty.
            activityPriorityDbRepository.Cleanup();
            if (results != null && results.Any())
            {
                activityPriorityDbRepository.Insert(results);
            }
        }

        /// <summary>
        /// Fetches the list of priorities available to activities from the local database for the specified organisation
        /// </summary>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public List<ActivityPriority> GetPriorities(long organisationId)
        {
            return activityPriorityDbRepository.GetAll(organisationId);
        }

        /// <summary>
        /// Fetches and stores in the local database the listing of available statuses from the API for the specified organisation
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <returns></returns>
        public async Task FetchStatuses(string appVersion, long organisationId)
        {
            await CheckTokenId().ConfigureAwait(false);

            var results = await webRepository.GetStatuses(tokenId, appVersion, organisationId).ConfigureAwait(false);

            // Status cache is replaced wholesale; UpdateActivityStatus and GetAll depend on it for
            // status text and type.
            activityStatusDbRepository.Cleanup();
            if (results != null && results.Any())
            {
                activityStatusDbRepository.Insert(results);
            }
        }

        /// <summary>
        /// Queries the local database for a list of available statuses
        /// </summary>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public List<ActivityStatus> GetStatuses(long organisationId)
        {
            return activityStatusDbRepository.GetAll(organisationId);
        }

        /// <summary>
        /// Update 1 Activity status to StatusCodeId
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="statusCodeID">Status StatusCodeID to set</param>
        /// <param name="activityId">Activity Ids of to update the status from</param>
        public async Task SetStatuses(string appVersion, long organisationId, long statusCodeID, long activityId)
        {
            await CheckTokenId().ConfigureAwait(false);
            // The server is updated first; the local copy only changes if that call does not
            // throw.
            await webRepository.SetStatuses(tokenId, appVersion, organisationId, statusCodeID, activityId).ConfigureAwait(false);
            // Silently does nothing if the status or activity is absent from the local cache.
            activityDbRepository.UpdateActivityStatus(activityId, statusCodeID);
        }

        /// <summary>
        /// Fetches and stores in the local database the listing of types available for activities in the specified organisation
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public async Task FetchTypes(string appVersion, long organisationId)
        {
            await CheckTokenId().ConfigureAwait(false);

            var results = await webRepository.GetTypes(tokenId, appVersion, organisationId).ConfigureAwait(false);

            // Type cache is replaced wholesale; an empty or null result leaves it empty.
            activityTypeDbRepository.Cleanup();
            if (results != null && results.Any())
            {
                activityTypeDbRepository.Insert(results);
            }
        }

        /// <summary>
        /// Fetches the list of types available to activities from the local database for the specified organisation
        /// </summary>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public List<ActivityType> GetTypes(long organisationId)
        {
            return activityTypeDbRepository.GetAll(organisationId);
        }

        /// <summary>
        /// Updates an existing activity
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="activity">Activity to update</param>
        public async Task UpdateActivity(string appVersion, Activity activity, List<ActivityAssignedIssueRequest> assignedIssues, List<ActivityUserRequest> assignedTo, List<ActivityPlanRequest> assignedPlans)
        {
            await CheckTokenId().ConfigureAwait(false);

            // The local cache is not updated here; it changes only on the next FetchActivities.
            await webRepository.UpdateActivity(tokenId, appVersion, activity, assignedIssues, assignedTo, assignedPlans).ConfigureAwait(false);
        }

        /// <summary>
        /// Lists activity attachments
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="activityId">The ActivityId to list activity attachments from</param>
        /// <returns>List of activity attachment models</returns>
        public async Task<List<ActivityAttachment>> GetAttachments(string appVersion, long organisationId, long activityId)
        {
            await CheckTokenId().ConfigureAwait(false);

            return await webRepository.GetAttachments(tokenId, appVersion, organisationId, activityId).ConfigureAwait(false);
        }

        /// <summary>
        /// Put (add) a new activity attachment in the storage location connected to the authenticated account context/environment.
        /// </summary>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="activityId">The ActivityId to list activity attachments from</param>
        /// <param name="fileBase64">The actual attachment as base64 encoded string</param>
        /// <param name="fileName">The attachment filename with extension</param>
        /// <param name="mimeType">The attachment mimetype</param>
        /// <returns></returns>
        public async Task<ActivityAttachmentAddResponse> AddAttachment(string appVersion, long organisationId, long activityId, string fileBase64, string fileName, string mimeType)
        {
            await CheckTokenId().ConfigureAwait(false);

            return await webRepository.PutAttachment(tokenId, appVersion, organisationId, activityId, fileBase64, fileName, mimeType).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes a specified activity attachment
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        /// <param name="activityId">The ActivityId to list activity attachments from</param>
        /// <param name="activityAttachmentId">The ActivityAttachmentId on the specified activity to be deleted</param>
        public async Task DeleteAttachment(string appVersion, long organisationId, long activityId, long activityAttachmentId)
        {
            await CheckTokenId().ConfigureAwait(false);

            await webRepository.DeleteAttachment(tokenId, appVersion, organisationId, activityId, activityAttachmentId).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the transaction log (same as timeline) for an activity, paged.
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">Organization context</param>
        /// <param name="activityId">Id of the actvity to fetch log</param>
        /// <param name="page">Requested page. null = server default 1</param>
        /// <param name="pageSize">Requested page size. null = server default 20</param>
        /// <returns>The paged result of activity logs starting at requested page. A maximum of pageSize items.</returns>
        public async Task<ResultPageResponse<ActivityLog>> GetLogs(string appVersion, long organisationId, long activityId, long? page = null, long? pageSize = null)
        {
            await CheckTokenId().ConfigureAwait(false);

            // Null page or size are omitted from the request so the server applies its own
            // defaults.
            return await webRepository.GetLogs(tokenId, appVersion, organisationId, activityId, page, pageSize).ConfigureAwait(false);
        }
        /// <summary>
        /// Fetches the listing of plans available for activities in the specified organisation
        /// </summary>
        /// <param name="appVersion"></param>
        /// <param name="organisationId">The organizationId from the logged in user's selected organizationId</param>
        public async Task<List<ActivityPlan>> GetPlans(string appVersion, long organisationId)
        {
            await CheckTokenId().ConfigureAwait(false);

            // Plans are not cached locally.
            var results = await webRepository.GetPlans(tokenId, appVersion, organisationId).ConfigureAwait(false);           

            return results;
        }
    }
}
