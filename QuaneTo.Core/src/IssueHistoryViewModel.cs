/*
 * OnCreate starts one load. The location, control, object and question ids from Init become text
 * filters, or null when they are zero. The transactions from midnight thirty days back are fetched
 * for the organisation, sorted newest first and mapped to ChatIssue items. Selecting an item puts
 * it into the shared State and opens ChatDetailsViewModel at page 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    /// <summary>
    /// The issues and answers recorded in the last days for a location, process, object or
    /// question, newest first; an issue opens its chat. A zero id is no filter.
    /// </summary>
    public class IssueHistoryViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// How far back the history reaches.
        /// </summary>
        private const int HistoryDays = 30;
        /// <summary>
        /// Page size handed to the chat details screen.
        /// </summary>
        private const int ChatPageSize = 20;

        private long locationId;
        private long controlId;
        private long objectId;
        private long questionId;

        private List<ChatIssue> content;
        public List<ChatIssue> Content
        {
            get => content;
            set => SetProperty(ref content, value);
        }

        private MvxCommand<ChatIssue> issueSelectedCommand;
        public MvxCommand<ChatIssue> IssueSelectedCommand => issueSelectedCommand ?? (issueSelectedCommand = new MvxCommand<ChatIssue>(OnIssueSelected));

        public IssueHistoryViewModel() : base(false)
        {
        }

        public void Init(long locationId, long controlId, long objectId, long questionId)
        {
            this.locationId = locationId;
            this.controlId = controlId;
            this.objectId = objectId;
            this.questionId = questionId;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RunInAsync(LoadData);
        }

        private async Task LoadData()
        {
            ProgressView.Show();
            try
            {
                var organisation = await organizationRepository.GetOrganization();
                // The cutoff is today's midnight minus HistoryDays, so the window starts at the
                // same moment whatever the time of day. The type filter is the first entry of
                // State.TypesList, or null.
                var history = await transactionRepository.GetHistoryTransactions(GetAppVersion(), (int)organisation.OrganisationId, ToFilter(locationId), null,
                    ToFilter(controlId), ToFilter(objectId), ToFilter(questionId), DateTime.Now.Date.AddDays(-HistoryDays), State.TypesList?.FirstOrDefault());
                // With false, each item's AssignedTo shows the case worker's name. A null history
                // gives an empty list.
                var issues = ChatIssue.MapList(history?.OrderByDescending(x => x.CreatedDate).ToList(), Translate, false);
                InvokeOnMainThread(() => Content = issues);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            // Runs after the catch, so the progress view also closes after a failure.
            ProgressView.Hide();
        }

        private static string ToFilter(long id)
        {
            return id != 0 ? id.ToString() : null;
        }

        private void OnIssueSelected(ChatIssue issue)
        {
            if (issue == null)
            {
                return;
            }
            // The chat screen gets the issue through the shared State; the navigation carries only
            // the paging values.
            State.SelectedChatIssue = issue;
            GalnolioShowViewModel<ChatDetailsViewModel>(new { currentPage = 1, pageSize = ChatPageSize });
        }
    }
}
