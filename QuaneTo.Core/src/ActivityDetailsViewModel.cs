/*
 * Drives a screen that shows and edits an existing activity or creates a new one, depending on
 * whether State.SelectedActivity is set. OnCreate starts LoadData, which loads the organisation,
 * the user ID from settings and the pick lists, then fills the bindable properties from the server
 * copy of the activity or with defaults on a blank activityDetails. The commands change only those
 * properties and the selection collections. OnSave copies them into activityDetails, diffs the
 * selected issues, users and plans against the lists the activity was loaded with, then creates or
 * updates it. Attachments added before the activity has an ID are held as Base64 and uploaded by
 * SendTemporaryAttachments after the save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class ActivityDetailsViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Set by LoadData and read by every repository call for its OrganisationId. Loading must
        /// finish before any command reaches the repository.
        /// </summary>
        QuaneTo.DataAccess.Organisation organisation;
        /// <summary>
        /// Parsed from the AdminUserId setting. TryParse leaves 0 when the setting is missing or
        /// not a number. It is used to preassign the current user in create mode and is passed to
        /// the comment mapper.
        /// </summary>
        private long userId;
        /// <summary>
        /// Working copy that OnSave sends to the server. Its AssignedIssues, AssignedTo and Plans
        /// lists keep the state as loaded, and OnSave diffs the selections against them. In create
        /// mode those lists start empty, so every selected item is sent as an addition.
        /// </summary>
        QuaneTo.DataAccess.Activity activityDetails;
        /// <summary>
        /// Set the first time the Logs tab is chosen and never reset, so each instance requests
        /// logs at most once.
        /// </summary>
        private bool isLogsLoaded = false;

        public ActivityDetailsViewModel() : base(false)
        {
            IgnoreBranding = true;
        }

        /// <summary>
        /// LoadData uses the same test to choose between its create branch and its edit branch.
        /// </summary>
        public bool IsActivityCreate => State.SelectedActivity == null;

        /// <summary>
        /// The resource key is built from the enum name, so ActivityDetailsTab.Logs looks up
        /// ActivityLogsTabTitle. A new tab value needs a matching key.
        /// </summary>
        public string SelectedTabTitle => Translate.GetText($"Activity{selectedTab}TabTitle");

        private ActivityDetailsTab selectedTab;
        public ActivityDetailsTab SelectedTab
        {
            get { return selectedTab; }
            set
            {
                SetProperty(ref selectedTab, value);
                // SelectedTabTitle is computed, so its change must be announced whenever the tab
                // changes.
                RaisePropertyChanged(() => SelectedTabTitle);
            }
        }

        private List<QuaneTo.DataAccess.ActivityPriority> priorities;
        public List<QuaneTo.DataAccess.ActivityPriority> Priorities
        {
            get { return priorities; }
            set { SetProperty(ref priorities, value); }
        }

        private QuaneTo.DataAccess.ActivityPriority selectedPriority;
        public QuaneTo.DataAccess.ActivityPriority SelectedPriority
        {
            get { return selectedPriority; }
            set { SetProperty(ref selectedPriority, value); }
        }

        private List<QuaneTo.DataAccess.ActivityStatus> statuses;
        public List<QuaneTo.DataAccess.ActivityStatus> Statuses
        {
            get { return statuses; }
            set { SetProperty(ref statuses, value); }
        }

        private QuaneTo.DataAccess.ActivityStatus selectedStatus;
        public QuaneTo.DataAccess.ActivityStatus SelectedStatus
        {
            get { return selectedStatus; }
            set
            {
                // EndDate is forced to today only when the status changes from one whose
                // StatusCodeType is not 2 to one whose StatusCodeType is 2. The first assignment
                // in LoadData finds selectedStatus still null and skips this rule, so loading
                // never overwrites the stored end date.
                if (selectedStatus != null && selectedStatus.StatusCodeType != 2 && value.StatusCodeType == 2)
                {
                    EndDate = DateTime.Today;
                }

                SetProperty(ref selectedStatus, value);
            }
        }

        private List<QuaneTo.DataAccess.ActivityType> types;
        public List<QuaneTo.DataAccess.ActivityType> Types
        {
            get { return types; }
            set { SetProperty(ref types, value); }
        }

        private List<ActivityPlanModel> plans;
        public List<ActivityPlanModel> Plans
        {
            get { return plans; }
            set { SetProperty(ref plans, value); }
        }

        /// <summary>
        /// An ObservableCollection, so adds and removes made by the plan commands reach the view as
        /// collection changes. LoadData replaces the whole collection rather than clearing it.
        /// </summary>
        private ObservableCollection<ActivityPlanModel> selectedPlans;
        public ObservableCollection<ActivityPlanModel> SelectedPlans
        {
            get { return selectedPlans; }
            set { SetProperty(ref selectedPlans, value); }
        }

        private List<ActivityLogModel> logs;
        public List<ActivityLogModel> Logs
        {
            get { return logs; }
            set { SetProperty(ref logs, value); }
        }

        private QuaneTo.DataAccess.ActivityType selectedType;
        public QuaneTo.DataAccess.ActivityType SelectedType
        {
            get { return selectedType; }
            set { SetProperty(ref selectedType, value); }
        }

        private string activityId;
        public string ActivityId
        {
            get { return activityId; }
            set { SetProperty(ref activityId, value); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        private DateTime? startDate;
        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                SetProperty(ref startDate, value);
                RaisePropertyChanged(() => StartDateText);
                // Keeps the end on or after the start by pulling EndDate forward. If the start is
                // set three days after the current end, the end becomes equal to the new start. A
                // null end is left alone, and moving the start earlier never changes the end.
                if (endDate.HasValue)
                {
                    if (startDate.Value.Ticks > endDate.Value.Ticks)
                    {
                        EndDate = startDate.Value;
                    }
                }
            }
        }

        public string StartDateText
        {
            get
            {
                if (startDate.HasValue)
                {
                    // ToLocalTime converts Utc and Unspecified values from UTC and leaves Local
                    // values unchanged. The result is then formatted as a four-digit year, month
                    // and day joined by hyphens.
                    return startDate.Value.ToLocalTime().ToString("yyyy-MM-dd");
                }

                // With no date set, the translated placeholder label is shown in place of a value.
                return Translate.GetText("StartDate");
            }
        }

        private DateTime? endDate;
        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                // Unlike StartDate, this setter does not compare with the start, so an end earlier
                // than the start is kept as given.
                SetProperty(ref endDate, value);
                RaisePropertyChanged(() => EndDateText);
            }
        }

        public string EndDateText
        {
            get
            {
                if (endDate.HasValue)
                {
                    return endDate.Value.ToLocalTime().ToString("yyyy-MM-dd");
                }

                return Translate.GetText("EndDate");
            }
        }

        private List<QuaneTo.DataAccess.ActivityUser> users;
        public List<QuaneTo.DataAccess.ActivityUser> Users
        {
            get { return users; }
            set { SetProperty(ref users, value); }
        }

        /// <summary>
        /// A plain List raises no change events of its own, so the assign and remove commands raise
        /// SelectedUsers after they change it.
        /// </summary>
        private List<ActivityUserModel> selectedUsers;
        public List<ActivityUserModel> SelectedUsers
        {
            get { return selectedUsers; }
            set { SetProperty(ref selectedUsers, value); }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        private bool commentsEnabled = true;
        public bool CommentsEnabled
        {
            get { return commentsEnabled; }
            set { SetProperty(ref commentsEnabled, value); }
        }

        private string message;
        public string Message
        {
            get { return message; }
            set
            {
                // IsSendMessage follows the text: null or whitespace-only gives false, and
                // OnSendMessage then does nothing. Setting Message to null after a send turns it
                // off again.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    IsSendMessage = true;
                }
                else
                {
                    IsSendMessage = false;
                }

                SetProperty(ref message, value);
            }
        }

        private bool isSendMessage;
        public bool IsSendMessage
        {
            get { return isSendMessage; }
            set { SetProperty(ref isSendMessage, value); }
        }

        private List<ActivityCommentModel> comments;
        public List<ActivityCommentModel> Comments
        {
            get { return comments; }
            set { SetProperty(ref comments, value); }
        }

        private ObservableCollection<ActivityAttachmentModel> attachments;
        public ObservableCollection<ActivityAttachmentModel> Attachments
        {
            get { return attachments; }
            set { SetProperty(ref attachments, value); }
        }

        /// <summary>
        /// Computed from SelectedIssue, whose setter raises this change.
        /// </summary>
        public bool HasSelectedIssue => SelectedIssue != null;

        private List<ActivityIssueModel> selectedIssues;
        public List<ActivityIssueModel> SelectedIssues
        {
            get { return selectedIssues; }
            set { SetProperty(ref selectedIssues, value); }
        }

        private ActivityIssueModel selectedIssue;
        public ActivityIssueModel SelectedIssue
        {
            get { return selectedIssue; }
            set
            {
                SetProperty(ref selectedIssue, value);
                RaisePropertyChanged(() => HasSelectedIssue);
            }
        }

        /// <summary>
        /// Reads and writes the list held on State, not on this instance. Once filled, it survives
        /// as long as State does, and OnAddIssue skips the fetch while it is non-empty.
        /// </summary>
        public List<ChatMessageResponse> Issues
        {
            get { return State.ActivityIssues; }
            set { State.ActivityIssues = value; }
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // LoadData is passed to RunInAsync here rather than awaited.
            RunInAsync(LoadData);
        }

        #region Commands

        private async Task LoadData()
        {
            try
            {
                // The finally block hides this progress view on every path, including a failure.
                ProgressView.Show();

                organisation = await organizationRepository.GetOrganization();
                // The bool result is ignored. A failed parse leaves userId at 0.
                Int64.TryParse(
                    settingsRepository.GetSettingsValue(SettingsKeys.AdminUserId.ToString()),
                    out userId
                );
                // Priorities, statuses and types are read from local storage first. Each is
                // fetched from the server only when the local read gives null or an empty list,
                // and is then read again. Plans below are fetched from the server on every load.
                Priorities = activityRepository.GetPriorities(organisation.OrganisationId);
                if (Priorities == null || !Priorities.Any())
                {
                    await activityRepository.FetchPriorities(GetAppVersion(), organisation.OrganisationId);
                    Priorities = activityRepository.GetPriorities(organisation.OrganisationId);
                }

                Statuses = activityRepository.GetStatuses(organisation.OrganisationId);
                if (Statuses == null || !Statuses.Any())
                {
                    await activityRepository.FetchStatuses(GetAppVersion(), organisation.OrganisationId);
                    Statuses = activityRepository.GetStatuses(organisation.OrganisationId);
                }

                Types = activityRepository.GetTypes(organisation.OrganisationId);
                if (Types == null || !Types.Any())
                {
                    await activityRepository.FetchTypes(GetAppVersion(), organisation.OrganisationId);
                    Types = activityRepository.GetTypes(organisation.OrganisationId);
                }

                var plansResponse = await activityRepository.GetPlans(GetAppVersion(), organisation.OrganisationId);
                Plans = ActivityPlanModel.MapList(plansResponse);

                // Users are kept in State.ActivityUsers and fetched only while that list is empty.
                // Only UserID and UserName are kept. If the server also returns nothing, Users
                // stays null or empty and the assign-to picker does nothing.
                if ((State.ActivityUsers == null || !State.ActivityUsers.Any()))
                {
                    var usersResponse = await userRepository.GetUsers(GetAppVersion(), organisation.OrganisationId.ToString());
                    if (usersResponse != null && usersResponse.Any())
                    {
                        State.ActivityUsers = usersResponse.Select(x => new ActivityUser()
                        {
                            UserID = x.UserID,
                            UserName = x.UserName
                        }).ToList();
                    }
                }

                Users = State.ActivityUsers;

                if (State.SelectedActivity != null)
                {
                    activityDetails =
                        await activityRepository.GetActivity(GetAppVersion(), organisation.OrganisationId,
                            State.SelectedActivity.ActivityID);
                    // A null reply leaves every field at its default and activityDetails null.
                    if (activityDetails != null)
                    {
                        CommentsEnabled = true;
                        // Each lookup matches the stored code ID against the loaded list. An ID
                        // not in the list sets the selection to null, which OnSave then reports as
                        // a missing field.
                        if (activityDetails.ActivityPriorityCodeID.HasValue && Priorities != null && Priorities.Any())
                        {
                            SelectedPriority =
                                Priorities.FirstOrDefault(x => x.PriorityCodeID == activityDetails.ActivityPriorityCodeID.Value);
                        }

                        if (activityDetails.ActivityStatusCodeID.HasValue && Statuses != null && Statuses.Any())
                        {
                            SelectedStatus =
                                Statuses.FirstOrDefault(x => x.StatusCodeID == activityDetails.ActivityStatusCodeID.Value);
                        }

                        if (activityDetails.ActivityTypeCodeID.HasValue && Types != null && Types.Any())
                        {
                            SelectedType = Types.FirstOrDefault(x => x.TypeCodeID == activityDetails.ActivityTypeCodeID.Value);
                        }

                        // SelectedPlans gets a new collection in both branches. A null Plans list
                        // on the activity is replaced by an empty one because OnSave enumerates
                        // activityDetails.Plans when it computes plan changes.
                        if (activityDetails.Plans != null && activityDetails.Plans.Any())
                        {
                            SelectedPlans = new ObservableCollection<ActivityPlanModel>(ActivityPlanModel.MapList(activityDetails.Plans));
                        }
                        else
                        {
                            SelectedPlans = new ObservableCollection<ActivityPlanModel>();
                            if (activityDetails.Plans == null)
                            {
                                activityDetails.Plans = new List<ActivityPlan>();
                            }
                        }

                        // Shown with a leading hash, so ID 42 becomes #42. OnSave reads
                        // activityDetails.ActivityID, not this text.
                        ActivityId = $"#{activityDetails.ActivityID}";
                        Title = activityDetails.Title;
                        Description = activityDetails.Note;
                        Comments = ActivityCommentModel.MapList(activityDetails.Comments, userId);
                        Attachments = new ObservableCollection<ActivityAttachmentModel>(
                            ActivityAttachmentModel.MapList(activityDetails.Attachments)
                        );
                        // StartDate is set while endDate is still null, so its clamp does not
                        // fire. EndDate is then taken as stored, even when it is before the start.
                        StartDate = activityDetails.ScheduledStartDate;
                        EndDate = activityDetails.ScheduledEndDate;
                        SelectedUsers = ActivityUserModel.MapList(activityDetails.AssignedTo);
                        SelectedIssues = ActivityIssueModel.MapList(activityDetails.AssignedIssues);
                        // SelectedIssue is set to the first assigned issue only when one exists.
                        // Otherwise it stays null and HasSelectedIssue is false.
                        if (SelectedIssues != null && SelectedIssues.Any())
                        {
                            SelectedIssue = SelectedIssues.FirstOrDefault();
                        }
                    }
                }
                else
                {
                    // Create mode. Comments are disabled because OnSendMessage would post against
                    // activityDetails.ActivityID, which is still 0 here. The blank activity gets
                    // empty lists so that the diffs in OnSave can enumerate them and treat every
                    // selection as new.
                    CommentsEnabled = false;
                    activityDetails = new Activity();
                    activityDetails.AssignedIssues = new List<ActivityIssue>();
                    activityDetails.AssignedTo = new List<ActivityUser>();
                    activityDetails.Comments = new List<ActivityComment>();
                    activityDetails.Attachments = new List<ActivityAttachment>();
                    activityDetails.Plans = new List<ActivityPlan>();

                    // The start is set before the end, so the clamp in StartDate sees no end date.
                    // The default span runs from today to ten days later.
                    StartDate = DateTime.Now.Date;
                    EndDate = DateTime.Now.Date.AddDays(10);
                    SelectedUsers = new List<ActivityUserModel>();
                    Attachments = new ObservableCollection<ActivityAttachmentModel>();
                    SelectedIssues = new List<ActivityIssueModel>();
                    SelectedPlans = new ObservableCollection<ActivityPlanModel>();
                    // Each pick list defaults to its first entry. The status assignment finds no
                    // previous status, so the EndDate rule in SelectedStatus does not fire.
                    if (Priorities != null && Priorities.Any())
                    {
                        SelectedPriority =
                            Priorities.FirstOrDefault();
                    }

                    if (Statuses != null && Statuses.Any())
                    {
                        SelectedStatus =
                            Statuses.FirstOrDefault();
                    }

                    if (Types != null && Types.Any())
                    {
                        SelectedType = Types.FirstOrDefault();
                    }

                    // Preassigns the user whose ID equals userId. If no user matches, nobody is
                    // preassigned and SelectedUsers stays the empty list set above.
                    if (Users != null && Users.Any())
                    {
                        var selectedUser = Users.FirstOrDefault(x => x.UserID == userId);
                        if (selectedUser != null)
                        {
                            SelectedUsers = ActivityUserModel.MapList(new List<ActivityUser>() { selectedUser });
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while loading waits one second, then hands the exception to
                // ExceptionHandler together with OnBack.
                await Task.Delay(1000);
                ExceptionHandler(exc, OnBack);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        /// <summary>
        /// Requests logs for State.SelectedActivity, so it depends on an existing activity having
        /// been chosen. Logs is replaced only when the reply holds at least one result, so an empty
        /// reply leaves the tab unchanged.
        /// </summary>
        private async void LoadLogs()
        {
            try
            {
                ProgressView.Show();
                var logsResult = await activityRepository.GetLogs(GetAppVersion(), organisation.OrganisationId, State.SelectedActivity.ActivityID, 1, 100);
                if (logsResult != null && logsResult.Results != null && logsResult.Results.Any())
                {
                    Logs = ActivityLogModel.MapList(logsResult.Results);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        private MvxCommand<ActivityDetailsTab> selectTabCommand;
        public MvxCommand<ActivityDetailsTab> SelectTabCommand
        {
            get
            {
                // Each command is built on its first read and cached in its field, so bindings
                // always get the same instance. Every command below follows the same pattern. The
                // first selection of Logs sets isLogsLoaded before LoadLogs starts, so selecting
                // the tab again while the load runs does not start another.
                selectTabCommand = selectTabCommand ?? new MvxCommand<ActivityDetailsTab>((tab) =>
                {
                    SelectedTab = tab;
                    if (tab == ActivityDetailsTab.Logs && !isLogsLoaded)
                    {
                        isLogsLoaded = true;
                        RunInAsync(LoadLogs);
                    }
                });
                return selectTabCommand;
            }
        }

        private MvxAsyncCommand sendMessageCommand;
        public MvxAsyncCommand SendMessageCommand
        {
            get
            {
                sendMessageCommand = sendMessageCommand ?? new MvxAsyncCommand(OnSendMessage);
                return sendMessageCommand;
            }
        }

        private async Task OnSendMessage()
        {
            try
            {
                // Nothing is posted unless Message holds non-whitespace text.
                if (IsSendMessage)
                {
                    ProgressView.Show();
                    // Posts against activityDetails.ActivityID, then clears Message, whose setter
                    // also turns IsSendMessage off. Comments are reloaded from the server rather
                    // than appended locally. A null reply keeps the old list.
                    await activityRepository.CreateComment(GetAppVersion(), organisation.OrganisationId, activityDetails.ActivityID, Message);
                    Message = null;
                    var commentsList =
                        await activityRepository.GetActivityComments(GetAppVersion(), organisation.OrganisationId, activityDetails.ActivityID);
                    if (commentsList != null)
                    {
                        Comments = ActivityCommentModel.MapList(commentsList, userId);
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        private MvxAsyncCommand saveCommand;
        public MvxAsyncCommand SaveCommand
        {
            get
            {
                saveCommand = saveCommand ?? new MvxAsyncCommand(OnSave);
                return saveCommand;
            }
        }

        private async Task OnSave()
        {
            try
            {
                ProgressView.Show();
                // Builds the issue changes by comparing CaseTransactionIDs. Issues on the loaded
                // activity that are no longer selected get Operation 1, and selected issues not on
                // it get Operation 0. For example, loaded 5 and 7 with selected 7 and 9 produces 5
                // with Operation 1 and 9 with Operation 0, and 7 is not sent.
                var selectedIssuesIds = selectedIssues.Select(x => x.Item.CaseTransactionID).ToList();
                var assignedIssuesIds = activityDetails.AssignedIssues.Select(x => x.CaseTransactionID).ToList();
                var issuesToRemove = activityDetails.AssignedIssues.Where(x => !selectedIssuesIds.Contains(x.CaseTransactionID))
                    .Select(x => new ActivityAssignedIssueRequest() { CaseTransactionID = x.CaseTransactionID, Operation = 1 });
                var issuesToAdd = selectedIssues.Where(x => !assignedIssuesIds.Contains(x.Item.CaseTransactionID))
                    .Select(x => new ActivityAssignedIssueRequest() { CaseTransactionID = x.Item.CaseTransactionID, Operation = 0 });
                // The queries above are lazy and run when AddRange enumerates them. Removals are
                // placed before additions.
                List<ActivityAssignedIssueRequest> updateIssues = new List<ActivityAssignedIssueRequest>();
                updateIssues.AddRange(issuesToRemove);
                updateIssues.AddRange(issuesToAdd);

                // The same diff for plans, keyed by ActivityPlanID. Each selected plan is read
                // with ActivityPlanID.Value, so it must have an ID; OnAddPlan offers only plans
                // that do. Loaded plans without an ID are left out of both sides.
                var selectedPlansIds = selectedPlans.Select(x => x.Item.ActivityPlanID.Value).ToList();
                var assignedPlansIds = activityDetails.Plans.Where(x => x.ActivityPlanID.HasValue).Select(x => x.ActivityPlanID.Value).ToList();
                var plansToRemove = activityDetails.Plans.Where(x => x.ActivityPlanID.HasValue)
                    .Where(x => !selectedPlansIds.Contains(x.ActivityPlanID.Value))
                    .Select(x => new ActivityPlanRequest() { ActivityPlanID = x.ActivityPlanID.Value, Operation = 1 });
                var plansToAdd = selectedPlans.Where(x => !assignedPlansIds.Contains(x.Item.ActivityPlanID.Value))
                    .Select(x => new ActivityPlanRequest() { ActivityPlanID = x.Item.ActivityPlanID.Value, Operation = 0 });
                List<ActivityPlanRequest> updatePlans = new List<ActivityPlanRequest>();
                updatePlans.AddRange(plansToRemove);
                updatePlans.AddRange(plansToAdd);
                
                // The same diff for assigned users, keyed by UserID. A user both loaded and still
                // selected is not sent.
                var selectedUsersIds = selectedUsers.Select(x => x.Item.UserID).ToList();
                var assignedUsersIds = activityDetails.AssignedTo.Select(x => x.UserID).ToList();
                var removeUsers = activityDetails.AssignedTo
                    .Where(x => !selectedUsersIds.Contains(x.UserID))
                    .Select(x => new ActivityUserRequest()
                    {
                        UserID = x.UserID,
                        Operation = 1
                    })
                    .ToList();
                var addUsers = selectedUsers
                    .Where(x => !assignedUsersIds.Contains(x.Item.UserID))
                    .Select(x => new ActivityUserRequest()
                    {
                        UserID = x.Item.UserID,
                        Operation = 0
                    })
                    .ToList();
                List<ActivityUserRequest> updateUsers = new List<ActivityUserRequest>();
                updateUsers.AddRange(removeUsers);
                updateUsers.AddRange(addUsers);

                // Only non-null selections, description and title overwrite activityDetails, so a
                // null title leaves the loaded one on the object. The dates are copied as they
                // are, null included.
                if (selectedPriority != null)
                {
                    activityDetails.ActivityPriorityCodeID = selectedPriority.PriorityCodeID;
                    activityDetails.PriorityLevel = selectedPriority.PriorityLevel;
                    activityDetails.PriorityText = selectedPriority.PriorityText;
                }

                if (selectedStatus != null)
                {
                    activityDetails.ActivityStatusCodeID = selectedStatus.StatusCodeID;
                    activityDetails.StatusText = selectedStatus.StatusText;
                }

                if (selectedType != null)
                {
                    activityDetails.ActivityTypeCodeID = selectedType.TypeCodeID;
                    activityDetails.TypeText = selectedType.TypeText;
                }

                if (description != null)
                {
                    activityDetails.Note = description;
                }

                if (title != null)
                {
                    activityDetails.Title = title;
                }

                activityDetails.Organisation = organisation.OrganisationId;
                activityDetails.ScheduledStartDate = startDate;
                activityDetails.ScheduledEndDate = endDate;
                // Validation runs after activityDetails has been updated but before any server
                // call. Each missing required field adds its translated label, and the alert lists
                // them one per line under the heading. For example, an empty title and no type
                // give two lines, and the method returns without saving.
                List<string> missingValues = new List<string>();
                if (string.IsNullOrEmpty(title))
                {
                    missingValues.Add(Translate.GetText("ActivityNameText"));
                }

                if (selectedStatus == null)
                {
                    missingValues.Add(Translate.GetText("ProgressText"));
                }

                if (selectedPriority == null)
                {
                    missingValues.Add(Translate.GetText("PriorityText"));
                }

                if (selectedType == null)
                {
                    missingValues.Add(Translate.GetText("TypeText"));
                }

                if (missingValues.Any())
                {
                    Notificator.ShowAlert(Translate.GetText("EnterMissingFieldsText") + "\n" + missingValues.ListToString("\n"), Translate.GetText("Ok"), null);
                    return;
                }

                // A nonzero ActivityID updates the existing activity. 0, as left by the blank
                // activity in create mode, creates one. After a create, the returned ID and
                // organisation are copied back because SendTemporaryAttachments reads both from
                // activityDetails.
                if (activityDetails.ActivityID != 0)
                {
                    await activityRepository.UpdateActivity(GetAppVersion(), activityDetails, updateIssues, updateUsers, updatePlans);
                }
                else
                {
                    var result
                        = await activityRepository.CreateActivity(GetAppVersion(),
                            activityDetails, updateIssues, updateUsers, updatePlans);
                    if (result != null)
                    {
                        activityDetails.ActivityID = result.ActivityId;
                        activityDetails.Organisation = result.OrganisationId;
                    }
                }

                // Attachments added to an existing activity were uploaded at once and hold no
                // Base64, so this uploads only those queued before the activity had an ID.
                var temporaryAttachmentsSuccess = await SendTemporaryAttachments();

                // The activity list is fetched again using the raw settings value, not the parsed
                // userId. A refresh message is then published: RefreshCalendarDataMessage on iOS
                // and RefreshDataMessage on other platforms.
                string settingsValue = settingsRepository.GetSettingsValue(SettingsKeys.AdminUserId.ToString());
                await activityRepository.FetchActivities(GetAppVersion(), organisation.OrganisationId, settingsValue);

                if (deviceInfo.Platform == Galnolio.MvvmCross.Core.PlatformType.IOS)
                {
                    Messenger.Publish(new RefreshCalendarDataMessage(this));
                }
                else
                {
                    Messenger.Publish(new RefreshDataMessage(this));
                }

                // The screen is left only if every pending attachment was sent. After a failure it
                // stays open and the failed items keep their Base64. A later save retries only
                // those, because items that were sent have had their Base64 cleared.
                if (temporaryAttachmentsSuccess)
                {
                    OnBack();
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        /// <summary>
        /// Uploads every attachment whose FileBase64ToSend is set, one at a time. It returns true
        /// when there are none or when no upload threw.
        /// </summary>
        private async Task<bool> SendTemporaryAttachments()
        {
            bool result = true;
            if (Attachments != null && Attachments.Any(x => !string.IsNullOrEmpty(x.FileBase64ToSend)))
            {
                var attachments = Attachments.Where(x => !string.IsNullOrEmpty(x.FileBase64ToSend)).ToList();
                if (attachments != null && attachments.Any())
                {
                    foreach (var attachmentToSend in attachments)
                    {
                        // Each upload has its own try, so a failed file is reported by name and
                        // the remaining files are still sent. Any failure makes the method return
                        // false.
                        try
                        {
                            var sendResult = await activityRepository.AddAttachment(
                                GetAppVersion(), activityDetails.Organisation,
                                activityDetails.ActivityID, attachmentToSend.FileBase64ToSend,
                                attachmentToSend.Item.FileName, attachmentToSend.Item.MimeType);
                            // On success the Base64 and local path are cleared, which removes the
                            // item from later pending sets and makes OnSelectAttachment open it
                            // through its BlobUrl. The server's IDs, URL, name and type replace
                            // the local values. A null reply leaves the item pending without
                            // changing the result.
                            if (sendResult != null)
                            {
                                attachmentToSend.FileBase64ToSend = null;
                                attachmentToSend.FileLocalPath = null;
                                attachmentToSend.Item.ActivityId = sendResult.ActivityID;
                                attachmentToSend.Item.AttachmentId = sendResult.AttachmentID;
                                attachmentToSend.Item.BlobUrl = sendResult.BlobUrl;
                                attachmentToSend.Item.FileName = sendResult.FileName;
                                attachmentToSend.Item.MimeType = sendResult.MimeType;
                                attachmentToSend.Name = sendResult.FileName;
                            }
                        }
                        catch (Exception)
                        {
                            Notificator.ShowAlert("Could not send file: " + attachmentToSend.Name);
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        private MvxAsyncCommand selectPriorityCommand;
        public MvxAsyncCommand SelectPriorityCommand
        {
            get
            {
                selectPriorityCommand = selectPriorityCommand ?? new MvxAsyncCommand(OnSelectPriority);
                return selectPriorityCommand;
            }
        }

        private async Task OnSelectPriority()
        {
            try
            {
                if (Priorities != null && Priorities.Any())
                {
                    // The popup items carry the priority objects themselves, labelled with
                    // PriorityText, so the returned item is cast back. A cancelled popup or an
                    // item of another type leaves the selection unchanged.
                    var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectPriorityText"), Priorities.Select(x => new ListPopupItem(x, x.PriorityText)).ToList());
                    if (selectedItem != null && selectedItem.Item != null)
                    {
                        var selected = selectedItem.Item as QuaneTo.DataAccess.ActivityPriority;
                        if (selected != null)
                        {
                            SelectedPriority = selected;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand selectProgressCommand;
        public MvxAsyncCommand SelectProgressCommand
        {
            get
            {
                selectProgressCommand = selectProgressCommand ?? new MvxAsyncCommand(OnSelectProgress);
                return selectProgressCommand;
            }
        }

        private async Task OnSelectProgress()
        {
            try
            {
                if (Statuses != null && Statuses.Any())
                {
                    var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectProgressText"), Statuses.Select(x => new ListPopupItem(x, x.StatusText)).ToList());
                    if (selectedItem != null && selectedItem.Item != null)
                    {
                        var selected = selectedItem.Item as QuaneTo.DataAccess.ActivityStatus;
                        if (selected != null)
                        {
                            // Setting the property through its setter applies the EndDate rule.
                            // Picking a status with StatusCodeType 2 after one without it sets the
                            // end date to today.
                            SelectedStatus = selected;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand selectTypeCommand;
        public MvxAsyncCommand SelectTypeCommand
        {
            get
            {
                selectTypeCommand = selectTypeCommand ?? new MvxAsyncCommand(OnSelectType);
                return selectTypeCommand;
            }
        }

        private async Task OnSelectType()
        {
            try
            {
                if (Types != null && Types.Any())
                {
                    // Works like the priority picker, with TypeText as the label and ActivityType
                    // as the cast target.
                    var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectTypeText"), Types.Select(x => new ListPopupItem(x, x.TypeText)).ToList());
                    if (selectedItem != null && selectedItem.Item != null)
                    {
                        var selected = selectedItem.Item as QuaneTo.DataAccess.ActivityType;
                        if (selected != null)
                        {
                            SelectedType = selected;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand selectAssignedToCommand;
        public MvxAsyncCommand SelectAssignedToCommand
        {
            get
            {
                selectAssignedToCommand = selectAssignedToCommand ?? new MvxAsyncCommand(OnSelectAssignedTo);
                return selectAssignedToCommand;
            }
        }

        private MvxCommand<ActivityUserModel> removeAssignedToCommand;
        public MvxCommand<ActivityUserModel> RemoveAssignedToCommand
        {
            get
            {
                removeAssignedToCommand = removeAssignedToCommand ?? new MvxCommand<ActivityUserModel>(OnRemoveAssignedTo);
                return removeAssignedToCommand;
            }
        }

        /// <summary>
        /// Membership is checked by UserID, but removal is by reference, so the argument must be
        /// the instance held in SelectedUsers. The removal runs only in the callback passed to the
        /// confirmation alert, and the property change is raised so the list view refreshes.
        /// </summary>
        private void OnRemoveAssignedTo(ActivityUserModel activityUser)
        {
            try
            {
                if (activityUser != null && SelectedUsers != null &&
                    SelectedUsers.Any(x => x.Item.UserID == activityUser.Item.UserID))
                {
                    Notificator.ShowAlert(Translate.GetText("RemoveAssignedToUserText"), Translate.GetText("NoC"), Translate.GetText("YesC"), null, () =>
                    {
                        try
                        {
                            SelectedUsers.Remove(activityUser);
                            RaisePropertyChanged(() => SelectedUsers);
                        }
                        catch (Exception exc)
                        {
                            ExceptionHandler(exc);
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private async Task OnSelectAssignedTo()
        {
            try
            {
                if (Users != null && Users.Any())
                {
                    // Offers only users not already assigned, compared by UserID. When everyone is
                    // assigned, the popup is not shown.
                    var selectedUsersIds = SelectedUsers.Select(x => x.Item.UserID).ToList();
                    var dataToSelect = Users.Where(x => !selectedUsersIds.Contains(x.UserID))
                        .Select(x => new ListPopupItem(x, x.UserName)).ToList();
                    if (dataToSelect != null && dataToSelect.Any())
                    {
                        var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectUserText"), dataToSelect, true, true);
                        if (selectedItem != null && selectedItem.Item != null)
                        {
                            var selected = selectedItem.Item as QuaneTo.DataAccess.ActivityUser;
                            if (selected != null)
                            {
                                if (SelectedUsers == null)
                                {
                                    SelectedUsers = new List<ActivityUserModel>();
                                }

                                // The picked user is wrapped in a new model and appended. OnSave
                                // sends it as an addition unless it was on the loaded activity.
                                SelectedUsers.Add(new ActivityUserModel(selected));
                                RaisePropertyChanged(() => SelectedUsers);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand<FileStreamResult> addAttachmentCommand;
        public MvxAsyncCommand<FileStreamResult> AddAttachmentCommand
        {
            get
            {
                addAttachmentCommand = addAttachmentCommand ?? new MvxAsyncCommand<FileStreamResult>(OnAddAttachment);
                return addAttachmentCommand;
            }
        }

        private async Task OnAddAttachment(FileStreamResult fileStreamResult)
        {
            try
            {
                ProgressView.Show();
                string fileBase64 = String.Empty;
                // The whole stream is copied into memory and encoded as Base64, so memory use
                // grows with the file size. An empty stream gives an empty string, which leads to
                // the decode alert below.
                using (var memoryStream = new MemoryStream())
                {
                    fileStreamResult.FileStream.CopyTo(memoryStream);
                    fileBase64 = Convert.ToBase64String(memoryStream.ToArray());
                }

                if (!string.IsNullOrEmpty(fileBase64))
                {
                    
                    // An existing activity gets the file uploaded at once, and the list is
                    // reloaded from the server so the new entry carries its server ID and URL.
                    // With no ID yet, the file is queued with its Base64 and local path until
                    // SendTemporaryAttachments runs after the first save.
                    if (activityDetails.ActivityID != 0)
                    {
                        await activityRepository.AddAttachment(
                            GetAppVersion(), organisation.OrganisationId,
                            activityDetails.ActivityID, fileBase64,
                            fileStreamResult.Name, fileStreamResult.ContentType);
            
                        var attachmentsAfterAdd =
                            await activityRepository.GetAttachments(
                                GetAppVersion(), activityDetails.Organisation, activityDetails.ActivityID);
                        Attachments =
                            new ObservableCollection<ActivityAttachmentModel>(
                                ActivityAttachmentModel.MapList(attachmentsAfterAdd));

                        RaisePropertyChanged(() => Attachments);
                    }
                    else
                    {
                        Attachments.Add(new ActivityAttachmentModel(new ActivityAttachment()
                        {
                            FileName = fileStreamResult.Name, MimeType = fileStreamResult.ContentType
                        }, fileBase64, fileStreamResult.Path));
                        
                        RaisePropertyChanged(() => Attachments);
                    }
                }
                else
                {
                    Notificator.ShowAlert("Could not decode file.");
                }
                
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        private MvxCommand<ActivityAttachmentModel> removeAttachmentCommand;
        public MvxCommand<ActivityAttachmentModel> RemoveAttachmentCommand
        {
            get
            {
                removeAttachmentCommand = removeAttachmentCommand ?? new MvxCommand<ActivityAttachmentModel>(OnRemoveAttachment);
                return removeAttachmentCommand;
            }
        }

        private void OnRemoveAttachment(ActivityAttachmentModel attachmentToRemove)
        {
            try
            {
                // Matching is by AttachmentId. The confirmation callback deletes the file on the
                // server only when AttachmentId is not 0, so an item with ID 0 is just dropped
                // from the list. The delete uses the ActivityId stored on the attachment itself.
                if (attachmentToRemove != null && Attachments != null && Attachments.Any(x =>
                        x.Item.AttachmentId == attachmentToRemove.Item.AttachmentId))
                {
                    Notificator.ShowAlert(Translate.GetText("RemoveAttachmentText"), Translate.GetText("NoC"), Translate.GetText("YesC"), null, async () =>
                    {
                        try
                        {
                            ProgressView.Show();
                            if (attachmentToRemove.Item.AttachmentId != 0)
                            {
                                await activityRepository.DeleteAttachment(
                                    GetAppVersion(), organisation.OrganisationId,
                                    attachmentToRemove.Item.ActivityId,
                                    attachmentToRemove.Item.AttachmentId);
                            }
                            
                            Attachments.Remove(attachmentToRemove);
                            RaisePropertyChanged(() => Attachments);
                        }
                        catch (Exception exc)
                        {
                            ExceptionHandler(exc);
                        }
                        finally
                        {
                            ProgressView.Hide();
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand<ActivityAttachmentModel> selectAttachmentCommand;
        public MvxAsyncCommand<ActivityAttachmentModel> SelectAttachmentCommand
        {
            get
            {
                selectAttachmentCommand = selectAttachmentCommand ?? new MvxAsyncCommand<ActivityAttachmentModel>(OnSelectAttachment);
                return selectAttachmentCommand;
            }
        }

        private async Task OnSelectAttachment(ActivityAttachmentModel attachmentToShow)
        {
            try
            {
                ProgressView.Show();
                // A local path belongs to a queued file that has not been uploaded, so it is
                // opened from disk. The early return still runs the finally block that hides the
                // progress view.
                if (attachmentToShow.FileLocalPath != null)
                {
                    Mvx.Resolve<IFileService>().OpenFile(attachmentToShow.FileLocalPath);
                    return;
                }
                
                // Otherwise the file is looked up in the media store by FileName alone. If it is
                // missing, it is downloaded from BlobUrl and saved under that name, then opened
                // from the store.
                var mediaService = Mvx.Resolve<IMediaComponent>();
                var isExists = await mediaService.IsFileExists(attachmentToShow.Item.FileName);
                if (!isExists)
                {
                    HttpClient m = new HttpClient();
                    var stream = await m.GetStreamAsync(attachmentToShow.Item.BlobUrl);
                    await mediaService.SaveStream(stream, attachmentToShow.Item.FileName);
                }

                mediaService.OpenFile(attachmentToShow.Item.FileName);
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
            finally
            {
                ProgressView.Hide();
            }
        }


        /// <summary>
        /// Given to the issue popup as its search callback. Each search asks the server for issues
        /// matching the text, using the popup's cancellation token, and waits for the task through
        /// Result. It keeps only issues with an ID and labels them as OnAddIssue does, for example
        /// (#42) followed by the case worker's name, with the note passed as the third value.
        /// </summary>
        private Func<string, CancellationToken, List<ListPopupItem>> SearchIssueAction => (searchText, ct) => chatRepository.GetAllIssues(GetAppVersion(), false, (int)organisation.OrganisationId, null, null, true, searchText, true, ct: ct).Result.Where(x => x.CaseTransactionID.HasValue).Select(x => new ListPopupItem(x, $"(#{x.CaseTransactionID.Value}) {x.CaseWorker?.Name}", x.Note)).ToList();

        private MvxAsyncCommand addIssueCommand;
        public MvxAsyncCommand AddIssueCommand
        {
            get
            {
                addIssueCommand = addIssueCommand ?? new MvxAsyncCommand(OnAddIssue);
                return addIssueCommand;
            }
        }
        
        private async Task OnAddIssue()
        {
            try
            {
                // The first use fetches the issue list and stores it in State. Later uses reuse
                // that list without refreshing it. An empty reply leads to the No issues alert
                // below.
                if (Issues == null || !Issues.Any())
                {
                    ProgressView.Show();
                    Issues = await chatRepository.GetAllIssues(GetAppVersion(), false, (int)organisation.OrganisationId, null, null, true, null, true);
                    ProgressView.Hide();
                }

                if (Issues != null && Issues.Any())
                {
                    // Issues already attached are compared by CaseTransactionID and left out. The
                    // remaining issues are listed with the highest ID first.
                    var selectedIssuesIds = SelectedIssues.Select(x => x.Item.CaseTransactionID).ToList();
                    // The HasValue filter runs before the ordering reads CaseTransactionID.Value,
                    // so issues in the cached list without an ID are skipped.
                    var dataToSelect = Issues.Where(x =>
                            x.CaseTransactionID.HasValue && !selectedIssuesIds.Contains(x.CaseTransactionID.Value))
                        .OrderByDescending(x => x.CaseTransactionID.Value)
                        .Select(x => new ListPopupItem(x, $"(#{x.CaseTransactionID.Value}) {x.CaseWorker?.Name}", x.Note)).ToList();
                    if (dataToSelect != null && dataToSelect.Any())
                    {
                        var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectIssueText"), dataToSelect, true, true, SearchIssueAction);
                        if (selectedItem != null && selectedItem.Item != null)
                        {
                            var selected = selectedItem.Item as ChatMessageResponse;
                            if (selected != null)
                            {
                                // The chosen chat issue is turned into an ActivityIssue with its
                                // ID cast to long, the worker's name and the note. The first issue
                                // added also becomes SelectedIssue, which makes HasSelectedIssue
                                // true. Later additions keep the current one.
                                SelectedIssues.Add(new ActivityIssueModel(new ActivityIssue()
                                {
                                    CaseTransactionID = (long)selected.CaseTransactionID.Value,
                                    UserName = selected.CaseWorker?.Name,
                                    Note = selected.Note
                                }));
                                RaisePropertyChanged(() => SelectedIssues);
                                if (SelectedIssues.Count == 1)
                                {
                                    SelectedIssue = SelectedIssues.FirstOrDefault();
                                }
                            }
                        }
                    }
                }
                else
                {
                    Notificator.ShowAlert("No issues to select");
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxAsyncCommand addPlanCommand;
        public MvxAsyncCommand AddPlanCommand
        {
            get
            {
                addPlanCommand = addPlanCommand ?? new MvxAsyncCommand(OnAddPlan);
                return addPlanCommand;
            }
        }

        private MvxCommand<ActivityPlanModel> removePlanCommand;
        public MvxCommand<ActivityPlanModel> RemovePlanCommand
        {
            get
            {
                removePlanCommand = removePlanCommand ?? new MvxCommand<ActivityPlanModel>((plan) => OnRemovePlan(plan));
                return removePlanCommand;
            }
        }

        private void OnRemovePlan(ActivityPlanModel activityPlanModel)
        {
            try
            {
                // Unlike users, issues and attachments, a plan is removed without confirmation. A
                // plan that is not in the collection makes Remove return false and changes
                // nothing.
                SelectedPlans.Remove(activityPlanModel);
                RaisePropertyChanged(() => SelectedPlans);
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private async Task OnAddPlan()
        {
            try
            {
                if (Plans != null && Plans.Any())
                {
                    // Plans are compared by ActivityPlanID, and only plans with an ID are offered,
                    // which the plan diff in OnSave relies on. They are listed with the highest ID
                    // first. Each popup item carries the ActivityPlanModel from Plans, so that
                    // same instance is added to SelectedPlans.
                    var selectedPlansIds = SelectedPlans?.Where(x => x.Item.ActivityPlanID.HasValue)
                        .Select(x => x.Item.ActivityPlanID.Value).ToList();
                    var dataToSelect = Plans.Where(x => x.Item.ActivityPlanID.HasValue)
                        .OrderByDescending(x => x.Item.ActivityPlanID.Value).Where(x =>
                            !selectedPlansIds.Contains(x.Item.ActivityPlanID.Value))
                        .Select(x => new ListPopupItem(x, x.Item.PlanName ?? "")).ToList();
                    if (dataToSelect != null && dataToSelect.Any())
                    {
                        var selectedItem = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectPlanText"), dataToSelect, true, true);
                        if (selectedItem != null && selectedItem.Item != null)
                        {
                            var selected = selectedItem.Item as ActivityPlanModel;
                            if (selected != null)
                            {
                                SelectedPlans.Add(selected);
                                RaisePropertyChanged(() => SelectedPlans);
                            }
                        }
                    }
                }
                else
                {
                    Notificator.ShowAlert("No plans to select");
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxCommand<ActivityIssueModel> selectIssueCommand;
        public MvxCommand<ActivityIssueModel> SelectIssueCommand
        {
            get
            {
                selectIssueCommand = selectIssueCommand ?? new MvxCommand<ActivityIssueModel>(OnSelectIssue);
                return selectIssueCommand;
            }
        }

        private void OnSelectIssue(ActivityIssueModel activityIssueModel)
        {
            try
            {
                // Toggles whether the tapped issue is expanded. A null argument throws, and the
                // exception goes to ExceptionHandler.
                activityIssueModel.IsExpanded = !activityIssueModel.IsExpanded;
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        private MvxCommand<ActivityIssueModel> removeSelectedIssueCommand;
        public MvxCommand<ActivityIssueModel> RemoveSelectedIssueCommand
        {
            get
            {
                removeSelectedIssueCommand = removeSelectedIssueCommand ?? new MvxCommand<ActivityIssueModel>(OnRemoveSelectedIssue);
                return removeSelectedIssueCommand;
            }
        }

        private void OnRemoveSelectedIssue(ActivityIssueModel activityIssueModel)
        {
            try
            {
                // Membership is checked by IssueID, but the confirmed removal is by reference, so
                // the argument must be the instance held in SelectedIssues.
                if (activityIssueModel != null && SelectedIssues != null &&
                    SelectedIssues.Any(x => x.IssueID == activityIssueModel.IssueID))
                {
                    Notificator.ShowAlert(Translate.GetText("RemoveAssignedIssueText"), Translate.GetText("NoC"), Translate.GetText("YesC"), null, () =>
                    {
                        try
                        {
                            SelectedIssues.Remove(activityIssueModel);
                            RaisePropertyChanged(() => SelectedIssues);
                        }
                        catch (Exception exc)
                        {
                            ExceptionHandler(exc);
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler(exc);
            }
        }

        #endregion
    }
}
