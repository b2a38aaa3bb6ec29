/*
 * Shows and edits the details of the selected chat issue. The constructor clones
 * State.SelectedChatIssue.Item and fills read-only info rows, the status, group and member
 * pickers, and a task list built from the issue's grid categories. The three picker flags feed
 * PickerIsSelecting, and choosing a value closes its picker; choosing a group rebuilds the member
 * list with a blank first entry. SaveCommand compares the picks with the clone and sends it with
 * PutMessage only if something changed, then reloads the issue list for the pages already shown
 * and goes back. Checkbox changes arrive through the messenger subscription made in OnCreate and
 * are sent straight away with PutTaskListChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
	public class ChatInfoViewModel : ProjectBaseViewModel
	{
		/// <summary>
		/// Used for the issue update, the list reload after saving and the task-list changes.
		/// </summary>
		readonly IChatRepository chatRepository;
		/// <summary>
		/// Read once in the constructor and passed to every repository call.
		/// </summary>
		private string appVersion;
		/// <summary>
		/// Working copy of the issue in State; OnSave writes the picks into it, and it replaces
		/// State.SelectedChatIssue.Item only after PutMessage returns.
		/// </summary>
		private ChatMessageResponse selectedChatIssue;

		/// <summary>
		/// Set by Init; OnSave reloads pageSize * currentPage issues from page 1, so page 3 with a
		/// size of 20 reloads 60 rows.
		/// </summary>
		private int currentPage;
		private int pageSize;

		#region Task List

		/// <summary>
		/// DimName a category must have for its grid rows to become task lists.
		/// </summary>
		private const string TASK_LIST_DIM_NAME = "TaskList";
		/// <summary>
		/// Static, so it is shared by every instance and a new view model can drop the subscription
		/// a previous one registered before adding its own.
		/// </summary>
		private static MvxSubscriptionToken chatTaskListSelectedMessageSubscriptionToken;

		/// <summary>
		/// Relies on TaskList not being null; the constructor assigns an empty list before LoadData
		/// fills it.
		/// </summary>
		public bool IsAnyTaskList => TaskList.Any();

		private bool taskListExpanded;
		public bool TaskListExpanded
		{
			get { return taskListExpanded; }
			set
			{
				taskListExpanded = value;
				RaisePropertyChanged(() => TaskListExpanded);
			}
		}


		private List<GridContent> taskList;
		public List<GridContent> TaskList
		{
			get { return taskList; }
			set
			{
				taskList = value;
				RaisePropertyChanged(() => TaskList);
				RaisePropertyChanged(() => IsAnyTaskList);
			}
		}

		#endregion

		private string note;
		public string Note
		{
			get { return note; }
			set
			{
				note = value;
				RaisePropertyChanged(() => Note);
			}
		}

		private List<ChatInfoModel> chatInfo;
		public List<ChatInfoModel> ChatInfo
		{
			get { return chatInfo; }
			set
			{
				chatInfo = value;
				RaisePropertyChanged(() => ChatInfo);
			}
		}



		#region Status

		private List<ChatMessageStatusResponse> statuses;

		public List<ChatMessageStatusResponse> Statuses
		{
			get { return statuses; }
			set
			{
				statuses = value;
				RaisePropertyChanged(() => Statuses);
			}
		}

		/// <summary>
		/// True while any of the three pickers is open; each of their setters raises it.
		/// </summary>
		public bool PickerIsSelecting => StatusIsSelecting || GroupIsSelecting || GroupMemberIsSelecting;

		private bool statusIsSelecting;
		public bool StatusIsSelecting
		{
			get { return statusIsSelecting; }
			set
			{
				statusIsSelecting = value;
				RaisePropertyChanged(() => StatusIsSelecting);
				RaisePropertyChanged(() => PickerIsSelecting);
			}
		}


		private ChatMessageStatusResponse selectedStatus;
		public ChatMessageStatusResponse SelectedStatus
		{
			get { return selectedStatus; }
			set
			{
				selectedStatus = value;
				RaisePropertyChanged(() => SelectedStatus);
				StatusIsSelecting = false;
			}
		}

		#endregion




		#region Group members

		private List<ChatGroup> groups;
		public List<ChatGroup> Groups
		{
			get { return groups; }
			set
			{
				groups = value;
				RaisePropertyChanged(() => Groups);
			}
		}

		private bool groupIsSelecting;
		public bool GroupIsSelecting
		{
			get { return groupIsSelecting; }
			set
			{
				groupIsSelecting = value;
				RaisePropertyChanged(() => GroupIsSelecting);
				RaisePropertyChanged(() => PickerIsSelecting);
			}
		}


		private ChatGroup selectedGroup;
		public ChatGroup SelectedGroup
		{
			get { return selectedGroup; }
			set
			{
				selectedGroup = value;
				// Cleared first because the previous member may not belong to the new group; its
				// setter also closes the member picker.
				SelectedGroupMember = null;
				// Members are sorted by name, and a blank member with a null ID goes first so that
				// no worker can be chosen, which OnSave treats as clearing the case worker. A
				// group with no members gives an empty list without the blank, and a null group or
				// null Members gives null.
				var members = value?.Members?.OrderBy(x => x.Name).ToList();
				if (members != null && members.Any())
				{
					members.Insert(0, new ChatGroupMember());
				}
				GroupMembers = members;
				RaisePropertyChanged(() => SelectedGroup);
				GroupIsSelecting = false;
			}
		}



		private List<ChatGroupMember> groupMembers;
		public List<ChatGroupMember> GroupMembers
		{
			get { return groupMembers; }
			set
			{
				groupMembers = value;
				RaisePropertyChanged(() => GroupMembers);
			}
		}

		private bool groupMemberIsSelecting;
		public bool GroupMemberIsSelecting
		{
			get { return groupMemberIsSelecting; }
			set
			{
				groupMemberIsSelecting = value;
				RaisePropertyChanged(() => GroupMemberIsSelecting);
				RaisePropertyChanged(() => PickerIsSelecting);
			}
		}


		private ChatGroupMember selectedGroupMember;
		public ChatGroupMember SelectedGroupMember
		{
			get { return selectedGroupMember; }
			set
			{
				selectedGroupMember = value;
				RaisePropertyChanged(() => SelectedGroupMember);
				GroupMemberIsSelecting = false;
			}
		}

		#endregion

		private MvxCommand saveCommand;
		public MvxCommand SaveCommand
		{
			get
			{
				return saveCommand ?? (saveCommand = new MvxCommand(() =>
				{
					RunInAsync(OnSave);
				}));
			}
		}

		private MvxCommand closePickersCommand;
		public MvxCommand ClosePickersCommand
		{
			get
			{
				return closePickersCommand ?? (closePickersCommand = new MvxCommand(() =>
				{
					StatusIsSelecting = false;
					GroupIsSelecting = false;
					GroupMemberIsSelecting = false;

				}));
			}
		}

		private MvxCommand openStatusPickerCommand;
		public MvxCommand OpenStatusPickerCommand
		{
			get
			{
				return openStatusPickerCommand ?? (openStatusPickerCommand = new MvxCommand(() =>
				{
					StatusIsSelecting = true;
				}));
			}
		}

		private MvxCommand openGroupPickerCommand;
		public MvxCommand OpenGroupPickerCommand
		{
			get
			{
				return openGroupPickerCommand ?? (openGroupPickerCommand = new MvxCommand(() =>
				{
					GroupIsSelecting = true;
				}));
			}
		}

		private MvxCommand openGroupMemberPickerCommand;
		public MvxCommand OpenGroupMemberPickerCommand
		{
			get
			{
				return openGroupMemberPickerCommand ?? (openGroupMemberPickerCommand = new MvxCommand(() =>
				{
					GroupMemberIsSelecting = true;
				}));
			}
		}

		private MvxCommand openTaskListCommand;
		public MvxCommand OpenTaskListCommand
		{
			get
			{
				return openTaskListCommand ?? (openTaskListCommand = new MvxCommand(() =>
				{
					RunInAsync(OnOpenTaskList);
				}));
			}
		}

		/// <summary>
		/// TaskList must exist before LoadData, because SetupTaskList adds groups to it rather than
		/// replacing it.
		/// </summary>
		public ChatInfoViewModel(IChatRepository chatRepository)
			: base(syncEnable: false)
		{
			this.chatRepository = chatRepository;
			this.TaskList = new List<GridContent>();

			appVersion = GetAppVersion();

			LoadData();
		}

		public void Init(int currentPage, int pageSize)
		{
			this.currentPage = currentPage;
			this.pageSize = pageSize;
		}

        public override void OnCreate()
        {
            base.OnCreate();

			// Removes the earlier handler, so one checkbox change is not sent once for every view
			// model that has been created.
			if (Messenger.HasSubscriptionsFor<ChatTaskListSelectionMessage>())
			{
				Messenger.Unsubscribe<ChatTaskListSelectionMessage>(chatTaskListSelectedMessageSubscriptionToken);
			}
			// The message's Sender is cast to CheckTask; a strong reference keeps the handler
			// alive without the messenger depending on this instance being held elsewhere.
			chatTaskListSelectedMessageSubscriptionToken = Messenger.Subscribe<ChatTaskListSelectionMessage>((message) => {
				OnTaskListSelected(message.Sender as CheckTask);
			}, MvxReference.Strong);
		}

        private void LoadData()
		{
			try
			{
				// Cloned so that picker changes do not touch the issue in State until a save
				// succeeds.
				selectedChatIssue = State.SelectedChatIssue.Item.Clone();
				Note = selectedChatIssue.Note;

				var chatInfo = new List<ChatInfoModel>();

				// Rows are added only for values that are present, in this order: created date,
				// location, process, sub process, then categories.
				if (selectedChatIssue.CreatedDate != null)
				{
					// Converted to local time and shown as abbreviated month, day, year and
					// 24-hour time.
					chatInfo.Add(new ChatInfoModel(Translate.GetText("CreateDate"), selectedChatIssue.CreatedDate?.ToLocalTime().ToString("MMM dd, yyyy HH:mm")));
				}

				if (selectedChatIssue.Location != null)
				{
					chatInfo.Add(new ChatInfoModel(Translate.GetText("Location"), selectedChatIssue.Location.Name));
				}

				// With both a parent and a control, the parent is the Process and the control the
				// Sub process; with only a control, the control is the Process and there is no Sub
				// process row.
				if (selectedChatIssue.ParentControl != null)
				{
					chatInfo.Add(new ChatInfoModel(Translate.GetText("Process"), selectedChatIssue.ParentControl.Name));
				}
				else if (selectedChatIssue.Control != null)
				{
					chatInfo.Add(new ChatInfoModel(Translate.GetText("Process"), selectedChatIssue.Control.Name));
				}

				if (selectedChatIssue.Control != null && selectedChatIssue.ParentControl != null)
				{
					chatInfo.Add(new ChatInfoModel(Translate.GetText("Sub process"), selectedChatIssue.Control.Name));
				}

				if (selectedChatIssue.Categories != null && selectedChatIssue.Categories.Any())
				{
					foreach (var category in selectedChatIssue.Categories)
					{
						// Grid categories are skipped here because SetupTaskList turns the
						// task-list ones into tasks; categories with an empty value get no row
						// either.
						if (category.CategoryType != null && category.CategoryType.Equals("GRID"))
							continue;
						if (!String.IsNullOrEmpty(category.Value))
						{
							chatInfo.Add(new ChatInfoModel($"{category.Name}:", category.Value));
						}
					}
				}

				this.ChatInfo = chatInfo;


				// The status is preselected by matching IDs with the issue in State; with no match
				// it stays null, and Save then leaves the case status unchanged.
				Statuses = State.ChatStatuses;
				if (Statuses != null && State.SelectedChatIssue.Item.CaseStatus != null)
				{
					if (State.SelectedChatIssue.Item.CaseStatus.ID.HasValue)
					{
						SelectedStatus = Statuses.FirstOrDefault(x => x.ID.Value == State.SelectedChatIssue.Item.CaseStatus.ID.Value);
					}
				}

				var organizatinKey = long.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));

				// Must come before the member lookup below, because setting SelectedGroup is what
				// fills GroupMembers.
				this.Groups = State.ChatGroups?.OrderBy(x => x.Name).ToList();
				if (Groups != null && State.SelectedChatIssue.Item.CaseWorkerGroup != null)
				{
					if (State.SelectedChatIssue.Item.CaseWorkerGroup.ID.HasValue)
					{
						SelectedGroup = Groups.FirstOrDefault(x => x.ID.Value == State.SelectedChatIssue.Item.CaseWorkerGroup.ID.Value);
					}
				}

				// An existing case worker is matched by ID, skipping the blank entry, and stays
				// null if not found; with no worker the first entry is chosen, which is the blank
				// placeholder.
				if (GroupMembers != null && State.SelectedChatIssue.Item.CaseWorker != null && State.SelectedChatIssue.Item.CaseWorker.ID.HasValue)
				{
					SelectedGroupMember = GroupMembers.FirstOrDefault(x => x.ID != null && x.ID.Value == State.SelectedChatIssue.Item.CaseWorker.ID.Value);
				}
				else if (GroupMembers != null && GroupMembers.Any())
				{
					SelectedGroupMember = GroupMembers[0];
				}

				SetupTaskList();
			}
			catch (Exception ex)
			{
				// Fields set before a failure keep their values; the rest stay at their defaults.
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Runs through RunInAsync, so the progress view is shown and hidden on the main thread.
		/// </summary>
		private async void OnSave()
		{
			RunOnMainThread(() => ProgressView.Show());
			try
			{
				var saveIssue = false;

				// With no status selected the case status is left as it is; a case without a status
				// gets one when a status is chosen. Any exception lands in the catch below, which
				// skips OnBack.
				if (selectedStatus != null && selectedStatus.ID.Value != selectedChatIssue.CaseStatus?.ID)
				{
					saveIssue = true;
					// Reuses the existing status object or creates one; both Name and Definition
					// take the status definition.
					selectedChatIssue.CaseStatus = selectedChatIssue.CaseStatus ?? new BaseIdentity();
					selectedChatIssue.CaseStatus.ID = selectedStatus.ID.Value;
					selectedChatIssue.CaseStatus.Name = selectedStatus.StatusDefinition;
					selectedChatIssue.CaseStatus.Definition = selectedStatus.StatusDefinition;
				}

				// A change means a different group ID, or a group chosen for a case that had none;
				// a null group selection never counts as a change.
				if ((selectedChatIssue.CaseWorkerGroup != null && selectedGroup != null && selectedGroup.ID.Value != selectedChatIssue.CaseWorkerGroup.ID) 
					|| (selectedChatIssue.CaseWorkerGroup == null && selectedGroup != null))
				{
					saveIssue = true;
					// A new identity replaces the old one instead of editing it, so no other
					// reference to the previous group object sees the change.
					selectedChatIssue.CaseWorkerGroup = new BaseIdentity()
					{
						ID = selectedGroup.ID,
						Name = selectedGroup.Name,
						Definition = selectedGroup.Name
					};
				}

				// With a group selected, a null member or the blank placeholder clears the case
				// worker, and only counts as a change if the case had one.
				if (selectedGroupMember == null || selectedGroupMember.ID == null)
				{
					if (selectedGroup != null && selectedChatIssue.CaseWorker != null)
					{
						saveIssue = true;
						selectedChatIssue.CaseWorker = null;
					}
				}
				else if ((selectedChatIssue.CaseWorker != null && selectedGroupMember.ID.Value != selectedChatIssue.CaseWorker.ID)
				         || (selectedChatIssue.CaseWorker == null))
				{
					// A member is a change if its ID differs from the case worker's or the case
					// had no worker.
					saveIssue = true;
					selectedChatIssue.CaseWorker = new BaseIdentity()
					{
						ID = selectedGroupMember.ID,
						Name = selectedGroupMember.Name,
						Definition = selectedGroupMember.Name
					};
				}

				// With nothing changed no request is made and the view goes straight back.
				if (saveIssue)
				{
					await chatRepository.PutMessage(appVersion, selectedChatIssue);
					State.SelectedChatIssue.Item = selectedChatIssue;
					var organizatinKey = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationKey.ToString()));
					// The current list filter decides the reload flags: MyIssues sets
					// myTransaction, AssignedToGroup sets assignedToGroup.
					var myTransaction = State.SelectedChatIssueType.Type == ChatIssueTypeEnum.MyIssues;
					var assignedToGroup = false;

					if (State.SelectedChatIssueType.Type == ChatIssueTypeEnum.AssignedToGroup)
					{
						assignedToGroup = true;
					}

					// Loads everything from page 1 up to the current page in one request, so the
					// list keeps the rows the user had already scrolled through.
					var chatIssues = await chatRepository.GetMessages(appVersion, myTransaction, organizatinKey, 1, pageSize * (currentPage), null, null, true, State.ChatSearchText, assignedToGroup);

					if (chatIssues != null)
					{
						if (chatIssues.OpenIssues != null)
						{
							// The issue list and open count in State are replaced only when the
							// response includes OpenIssues.
							State.ChatIssues = ChatIssue.MapList(chatIssues.Results, Translate, assignedToGroup);
							if (State.ChatIssues != null && State.ChatIssues.Count > 0)
							{
								// Every item's HasNextPage is cleared and only the last one gets
								// the server's flag, because this single request stands for all
								// pages loaded so far.
								foreach (var o in State.ChatIssues)
								{
									o.HasNextPage = false;
								}
								State.ChatIssues[State.ChatIssues.Count - 1].HasNextPage = chatIssues.HasNextPage;
							}

							State.OpenIssues = (int)chatIssues.OpenIssues;
						}
					}
				}

				// Reached only if nothing above threw; after a failure the view stays open with
				// the user's picks.
				OnBack();
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
			// Placed after the catch so the progress view is hidden whether the save succeeded or
			// failed.
			RunOnMainThread(() => ProgressView.Hide());
		}

		private void OnOpenTaskList()
		{
			TaskListExpanded = !TaskListExpanded;
		}

		private void SetupTaskList()
		{
			// Each dictionary in a task-list category's GridContent is one grid row and becomes
			// one GridContent group; empty or null rows add no group, while a row whose entries
			// are all hidden still adds an empty group.
			if (selectedChatIssue != null && selectedChatIssue.Categories != null && selectedChatIssue.Categories.Any())
			{
				foreach (var chatMessageCategory in selectedChatIssue.Categories)
				{
					if ((chatMessageCategory.GridContent != null
					    && chatMessageCategory.GridContent.Any()
					    && chatMessageCategory.DimName.Equals(TASK_LIST_DIM_NAME)))
					{
						foreach (Dictionary<string, QuaneTo.DataAccess.GridContent> gridContentDict in chatMessageCategory.GridContent)
						{
							if (gridContentDict != null && gridContentDict.Count > 0)
							{
								var taskLists = new List<ChatTaskList>();

								foreach (KeyValuePair<string, QuaneTo.DataAccess.GridContent> gridContentJson in gridContentDict)
								{
									var gridContent = gridContentJson.Value;
									// Entries marked not to be shown in the app are left out.
									if (!gridContent.ShowInApp) continue;

									ChatTaskList taskList = null;
									// CHECKBOX entries become CheckTask with the content read as a
									// boolean; every other type becomes NoteTask with the content
									// cast to string.
									if (gridContent.Type == "CHECKBOX")
									{
										taskList = new CheckTask(gridContent.Content.ToBoolean());
									}
									else
									{
										taskList = new NoteTask((string)gridContent.Content);
									}

									// The category ID, GUID, key and category value are kept on
									// each task so that OnTaskListSelected can send a change back
									// without looking up the category again.
									taskList.CategoryId = chatMessageCategory.ID;
									taskList.GUID = gridContent.Guid;
									taskList.PlainText = chatMessageCategory.Value;
									taskList.Key = gridContentJson.Key;
									taskList.Name = gridContentJson.Value.Name;

									taskLists.Add(taskList);
								}

								TaskList.Add(new GridContent { TaskList = taskLists });
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Sends one cell update: the Update array holds a single entry mapping the task's key to
		/// its IsSelected value and "guid" to its GUID, while Insert and Delete stay empty.
		/// </summary>
		private void OnTaskListSelected(CheckTask chatTaskList)
		{
			// Passed on as the raw settings string, whereas OnSave parses the same setting to an
			// int.
			var organizatinKey = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationKey.ToString());

			var putTaskListRequest = new PutTaskListRequest();
			putTaskListRequest.Organization = organizatinKey;
			putTaskListRequest.CaseTransactionId = selectedChatIssue.CaseTransactionID;
			var categories = new List<TaskListCategory>();
			var gridCategory = new GridCategory();

			var check = new Dictionary<string, object>();
			check.Add(chatTaskList.Key, chatTaskList.IsSelected);
			check.Add("guid", chatTaskList.GUID);
			gridCategory.Insert = new Dictionary<string, object>[] { };
			gridCategory.Update = new Dictionary<string, object>[] { check };
			gridCategory.Delete = new Dictionary<string, object>[] { };
			// A task with no category ID is sent with 0.
			var taskListCategory = new TaskListGridCategory(chatTaskList.CategoryId.GetValueOrDefault())
			{
				Grid = gridCategory,
				PlainText = chatTaskList.PlainText
			};
			categories.Add(taskListCategory);
			putTaskListRequest.Categories = categories;

			chatRepository.PutTaskListChanges(appVersion, putTaskListRequest);
		}
	}
}
