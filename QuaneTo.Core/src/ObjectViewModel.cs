/*
 * Lists the questions of one object at a location and control, and lets the user open, clear, save
 * or send them. Init stores the ids, and each OnResume reloads data through LoadData. LoadData
 * filters the questions by the grouped events held in the shared State, builds Content and counts
 * completed, locked cells into TransactionNumber. CalculateMarkedRequiredChecklist then switches
 * into full-checklist mode when the parent control's settings require it, and that mode changes
 * how OnSend, OnSendAccept and OnClearQuestion behave. The messenger tokens are static, so each
 * new instance unsubscribes the previous instance's handlers before subscribing its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using QuaneTo.Core.Utils;
using Object = QuaneTo.DataAccess.Object;

namespace QuaneTo.Core
{
	public class ObjectViewModel : ProjectBaseViewModel
	{
		private long objectId;
		private long locationId;
		private long controlId;
		private long parentControlId;
		private List<string> typesList;
		private Object obj;
		/// <summary>
		/// Set only by CalculateMarkedRequiredChecklist. When true, transactions are counted and
		/// created across every object under parentControlId rather than for this object alone.
		/// </summary>
		private bool fullChecklistDoneRequired;

		/// <summary>
		/// These tokens are shared by all instances. The constructor and OnCreate drop the stored
		/// token before subscribing, so only the latest instance keeps a handler, provided the
		/// messenger still reports subscriptions for that message type.
		/// </summary>
		private static MvxSubscriptionToken clickObjectItemMessageToken;
		private static MvxSubscriptionToken clearObjectItemMessageToken;
		private static MvxSubscriptionToken showIssueHistoryMessageToken;

		private ITemporaryRepository temporaryRepository;
		private IEntryRepository entryRepository;
		private IChecklistRepository checklistRepository;
		/// <summary>
		/// Becomes true once any question screen is opened, which makes OnBack ask for confirmation
		/// before discarding work.
		/// </summary>
		private bool hasOpenAnyDetails;
		/// <summary>
		/// True while other objects of the parent checklist are still unmarked. Send then acts as
		/// "Accept": it marks this checklist and goes back instead of sending.
		/// </summary>
		private bool fullChecklistRequiredMissing;

		private int transactionNumber;

		public int TransactionNumber
		{
			get => transactionNumber;
			// Visibility follows the count: 3 shows the number, while 0 or a negative value hides
			// it.
			set
			{
				transactionNumber = value;
				RaisePropertyChanged(() => TransactionNumber);
				if (transactionNumber > 0)
				{
					IsTransactionNumberVisible = true;
				}
				else
				{
					IsTransactionNumberVisible = false;
				}
			}
		}

		private bool isTransactionNumberVisible;

		public bool IsTransactionNumberVisible
		{
			get => isTransactionNumberVisible;
			set
			{
				isTransactionNumberVisible = value;
				RaisePropertyChanged(() => IsTransactionNumberVisible);
			}
		}

		//This property is to know if is a devation to show special ui
		private bool IsDeviation => State.TypesList != null && State.TypesList.Any(x => x == QuestionType.Deviation.ToString());
		public string SendButtonText
		{
			get
			{
				if (fullChecklistRequiredMissing)
				{
					return Translate.GetText("Accept");
				}
				else
				{
					return Translate.GetText("SendBtn");
				}
			}
		}
		public bool FullChecklistRequiredMissing
		{
			get => fullChecklistRequiredMissing;
			// SendButtonText is derived from this flag, so it has to be raised here as well, or
			// the button label stays stale.
			set
			{
				SetProperty(ref fullChecklistRequiredMissing, value);
				RaisePropertyChanged(() => SendButtonText);
			}
		}

		private List<CellQuestion> content;
		private string title;

		public List<CellQuestion> Content
		{
			get => content;
			set => SetProperty(ref content, value);
		}

		public string Title
		{
			get => title;
			set => SetProperty(ref title, value);
		}

		private MvxCommand<CellQuestion> selectionCommand;
		/// <summary>
		/// Commands are created lazily on first access and then reused for the life of the
		/// instance.
		/// </summary>
		public MvxCommand<CellQuestion> SelectionCommand => selectionCommand ?? (selectionCommand = new MvxCommand<CellQuestion>(OnSelection));

		private MvxCommand sendCommand;
		public MvxCommand SendCommand => sendCommand ?? (sendCommand = new MvxCommand(OnSend));

		private MvxCommand saveCommand;
		public MvxCommand SaveCommand => saveCommand ?? (saveCommand = new MvxCommand(OnSave));

		/// <summary>
		/// Passes false to the base constructor. A SelectObjectItemMessage opens a question exactly
		/// as SelectionCommand does, and a ClearObjectItemMessage resets one question.
		/// </summary>
		public ObjectViewModel(IDataRepository dataRepository, ITemporaryRepository temporaryRepository, IEntryRepository entryRepository, ITransactionRepository transactionRepository, IChecklistRepository checklistRepository) : base(false)
		{
			this.dataRepository = dataRepository;
			this.temporaryRepository = temporaryRepository;
			this.entryRepository = entryRepository;
			this.transactionRepository = transactionRepository;
			this.checklistRepository = checklistRepository;
			if (clickObjectItemMessageToken != null && Messenger.HasSubscriptionsFor<SelectObjectItemMessage>())
			{
				Messenger.Unsubscribe<SelectObjectItemMessage>(clickObjectItemMessageToken);
			}
			clickObjectItemMessageToken = Messenger.Subscribe<SelectObjectItemMessage>(message =>
			{
				OnSelection(message.Cell);
			});
			if (clearObjectItemMessageToken != null && Messenger.HasSubscriptionsFor<ClearObjectItemMessage>())
			{
				Messenger.Unsubscribe<ClearObjectItemMessage>(clearObjectItemMessageToken);
			}
			clearObjectItemMessageToken = Messenger.Subscribe<ClearObjectItemMessage>(message =>
			{
				OnClearQuestion(message.Question);
			});
		}

		/// <summary>
		/// The issue-history handler is held by a strong reference, so it stays alive on its own
		/// and must be removed in OnDestroy.
		/// </summary>
		public override void OnCreate()
		{
			base.OnCreate();
			if (showIssueHistoryMessageToken != null && Messenger.HasSubscriptionsFor<ShowIssueHistoryMessage>())
			{
				Messenger.Unsubscribe<ShowIssueHistoryMessage>(showIssueHistoryMessageToken);
				showIssueHistoryMessageToken = null;
			}
			showIssueHistoryMessageToken = Messenger.Subscribe<ShowIssueHistoryMessage>(message =>
			{
				ShowIssueHistory(message);
			}, MvxReference.Strong);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (showIssueHistoryMessageToken != null && Messenger.HasSubscriptionsFor<ShowIssueHistoryMessage>())
			{
				Messenger.Unsubscribe<ShowIssueHistoryMessage>(showIssueHistoryMessageToken);
				showIssueHistoryMessageToken = null;
			}
		}

		/// <summary>
		/// Runs on a background task and cannot be awaited by callers. If the stored question has
		/// no temporary, the saved transaction for the same ids is looked up and its temporary and
		/// media files are removed. If a temporary exists, that temporary and its files are removed
		/// instead. Entries are then cleared and the matching cell is reset to zero progress and
		/// unlocked. Any exception goes to ExceptionHandler.
		/// </summary>
		private async void OnClearQuestion(CellQuestion item)
		{
			{
				await Task.Run(async () =>
				{
					try
					{
						var question = await dataRepository.GetQuestion(item.Item.QuestionsID, locationId, objectId, controlId, parentControlId);
						if (question != null && question.Temporary == null)
						{
							var transaction = transactionRepository.GetTransaction(locationId, controlId, objectId, item.Item.QuestionsID);
							if (transaction != null)
							{
								temporaryRepository.ClearTemporary(transaction.Guid);
								if (transaction.Files != null)
								{
									var resourceFileStore = Mvx.Resolve<IMvxFileStore>();
									foreach (var file in transaction.Files)
									{
										resourceFileStore.DeleteFile(Path.Combine(Constants.MediaFolder, file.Path));
									}
								}
							}
						}

						if (question != null && question.Temporary != null)
						{
							temporaryRepository.ClearTemporary(question.Temporary.Guid);
							if (question.Temporary.Files != null)
							{
								var resourceFileStore = Mvx.Resolve<IMvxFileStore>();
								foreach (var file in question.Temporary.Files)
								{
									resourceFileStore.DeleteFile(Path.Combine(Constants.MediaFolder, file.Path));
								}
							}
						}

						entryRepository.ClearEntries(item.Item.QuestionsID, locationId, objectId, controlId);
						var cell = Content.FirstOrDefault(x => x.Item.QuestionsID == item.Item.QuestionsID);
						if (cell != null)
						{
							cell.Item.CompletedElements = 0;
							cell.Item.IsLocked = false;
							cell.Item.TemporaryCount = 0;
							cell.Completed = string.Empty;
							cell.RefreshItem();
							RaisePropertyChanged(() => Content);
							// The count is recomputed from the cells. For example, 2 completed,
							// locked cells plus marked checklists holding 3 and 1 transactions
							// gives 6 in full-checklist mode, and 2 otherwise.
							TransactionNumber = Content.Count(x => x.Item.CompletedElements == x.Item.RequiredElements && x.Item.IsLocked)
								+ (fullChecklistDoneRequired ? checklistRepository.MarkedRequiredChecklists(locationId, parentControlId).Sum(x => x.Transactions) : 0);
						}
					}
					catch (Exception ex)
					{
						ExceptionHandler(ex);
					}
				});
			}
		}

		/// <summary>
		/// Locked or blocked cells do nothing. Otherwise the matching grouped event, or null if
		/// none matches, becomes State.SelectedEvent before the question screen opens.
		/// </summary>
		private async void OnSelection(CellQuestion item)
		{
			if (!item.Item.IsLocked && !item.Item.IsBlocked)
			{
				hasOpenAnyDetails = true;
				if (State.SelectedGroupedEventItems != null && State.SelectedGroupedEventItems.Any())
				{
					State.SelectedEvent = State.SelectedGroupedEventItems.FirstOrDefault(x => x.objectID == item.Item.ObjectId && x.questionID == item.Item.QuestionsID);
				}
				ShowQuestionScreen(item.Item.QuestionType, item.Item.QuestionsID, item.Item.ControlId, item.Item.LocalizationId, item.Item.ObjectId, parentControlId, true, fullChecklistDoneRequired);
			}
		}

		private void OnSend()
		{
			try
			{
				// Accept mode records this object's checklist with its count of completed, locked
				// questions, then leaves through OnSave. A missing or zero ClearAllByDefault
				// setting also sets GoBackOnMainView. A non-numeric value throws and is caught
				// below.
				if (FullChecklistRequiredMissing)
				{
					var lockedQuestionCount = Content.Count(x => x.Item.CompletedElements == x.Item.RequiredElements && x.Item.IsLocked);
					var checklist = new Checklist()
					{
						ObjectId = objectId,
						ControlId = controlId,
						ParentControlId = parentControlId,
						LocationId = locationId,
						Transactions = lockedQuestionCount
					};
					checklistRepository.MarkRequiredChecklist(checklist);
					var clearAllByDefaultKey = settingsRepository.GetSettingsValue(SettingsKeys.ClearAllByDefaultKey.ToString());
					var clearAllByDefault = string.IsNullOrEmpty(clearAllByDefaultKey) ? 0 : int.Parse(clearAllByDefaultKey);
					if (clearAllByDefault == 0)
					{
						State.GoBackOnMainView = true;
					}
					OnSave();
				}
				else
				{
					bool found = false;
					bool isBlockedForAll = false;
					// In full-checklist mode TransactionNumber already includes the other marked
					// checklists' transactions, so any positive total counts as something to send.
					if (fullChecklistDoneRequired)
					{
						if (TransactionNumber > 0)
						{
							found = true;
						}
					}
					else
					{
						foreach (var cell in Content)
						{
							// A completed locked cell means there is something to send and ends
							// the loop. A completed blocked cell is noted and later cells are
							// still checked.
							if (cell.Item.CompletedElements == cell.Item.RequiredElements && cell.Item.IsLocked)
							{
								found = true;
								break;
							}
							else if (cell.Item.CompletedElements == cell.Item.RequiredElements && cell.Item.IsBlocked)
							{
								isBlockedForAll = true;
								continue;
							}
						}
					}

					// Precedence: something to send asks for confirmation. Otherwise, if only
					// completed blocked cells were seen, the screen leaves silently. Otherwise the
					// user is told there are no transactions.
					if (found)
					{
						Notificator.ShowAlert(Translate.GetText("SendingConfirmation"), Translate.GetText("No"), Translate.GetText("Yes"), null, OnSendAccept);
					}
					else if (isBlockedForAll)
					{
						base.OnBack();
						return;
					}
					else
					{
						Notificator.ShowAlert(Translate.GetText("NoTransactions"));
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// The ProgressView check ignores a second accept while one is running. Hide is reached
		/// after the catch as well, so the progress view also closes when an error occurs.
		/// </summary>
		private async void OnSendAccept()
		{
			if (ProgressView.IsShown)
				return;

			ProgressView.Show();
			try
			{
				var deviceInformation = Mvx.Resolve<IDeviceInformation>();
				// This local variable shadows the field of the same name for the rest of the
				// method.
				var transactionRepository = Mvx.Resolve<ITransactionRepository>();
				if (fullChecklistDoneRequired)
				{
					// Full-checklist mode builds transactions for the whole parent control, then
					// clears its marks and shared category values. The other branch covers only
					// this object and control.
					transactionRepository.TryCreateTransactionsFromTemporary(locationId, parentControlId, deviceInformation.ID, typesList);
					checklistRepository.ClearMarkedRequiredChecklists(locationId, parentControlId);
					var requiredProcessSettingsKey = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.RequiredProcessSettingsKey.ToString()));
					await requiredProcessSettingsRepository.ClearSharedCategoriesValue(requiredProcessSettingsKey, locationId, parentControlId);
				}
				else
				{
					transactionRepository.TryCreateTransactionsFromTemporary(objectId, locationId, controlId, deviceInformation.ID);
				}
				State.GoBackOnMainView = true;

				// Each pending temporary replaces whatever temporary already exists for the same
				// question. The list is then set to null so it is applied only once.
				if (State.TemporariesToSave != null && State.TemporariesToSave.Any())
				{
					foreach (var temporary in State.TemporariesToSave)
					{
						temporaryRepository.ClearTemporaryForQuestion(temporary.ObjectId, temporary.LocationId, temporary.ControlId, temporary.QuestionsId);
						temporaryRepository.SaveTemporary(temporary);
					}
					State.TemporariesToSave = null;
				}
				base.OnBack();
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
			ProgressView.Hide();
		}

		private void OnSave()
		{
			base.OnBack();
		}

		/// <summary>
		/// Pressing back after opening a question asks first, and only "Yes" runs Clear. Without
		/// opened details, the temporaries are discarded straight away.
		/// </summary>
		protected override void OnBack()
		{
			if (hasOpenAnyDetails)
			{
				Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"), Translate.GetText("No"), Translate.GetText("Yes"), null, Clear);
			}
			else
			{
				Clear();
			}
		}

		/// <summary>
		/// Stores the ids that LoadData and every repository call use.
		/// </summary>
		public void Init(long objectId, long locationId, long controlId, long parentControlId, string type)
		{
			this.objectId = objectId;
			this.locationId = locationId;
			this.controlId = controlId;
			this.parentControlId = parentControlId;
		}

		/// <summary>
		/// Takes a snapshot of the shared types list and hides the flyout. Data is reloaded on each
		/// resume, so counts refresh after returning from a question screen.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			typesList = State.TypesList;
			Messenger.Publish(new FlyoutVisibleMessage(this, false));
			RunInAsync(LoadData);
		}

		/// <summary>
		/// Questions are sorted by name. When a dimension filter is active but yields nothing, the
		/// user is alerted and loading continues. If grouped-event filtering leaves no unblocked
		/// question, the object's temporaries are cleared and the screen closes.
		/// </summary>
		private async void LoadData()
		{
			try
			{
				var repo = Mvx.Resolve<IDataRepository>();
				var dimList = State.TradeItemElements != null ? new List<string>(State.TradeItemElements.Keys) : null;
				var controlsTemp = await repo.GetQuestions(objectId, controlId, locationId, typesList, dimList);
				var controls = controlsTemp != null ? controlsTemp.OrderBy(x => x.QuestionName).ToList() : null;
				if (dimList != null && !controls.Any())
				{
					Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
				}
				obj = await repo.GetObject(objectId, locationId, controlId);
				Title = obj.ObjectName;
				controls = SetGroupedEvents(controls);
				if (!controls.Any(x => x.IsBlocked == false))
				{
					Clear();
					return;
				}

				// TransactionNumber starts from this object's completed, locked cells.
				// CalculateMarkedRequiredChecklist may then add the other checklists' transactions
				// to it.
				Content = controls.Select(x => new CellQuestion(x, GetEventForQuestion(x), IsDeviation)).ToList();
				TransactionNumber = Content.Count(x => x.Item.CompletedElements == x.Item.RequiredElements && x.Item.IsLocked);
				await CalculateMarkedRequiredChecklist();
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Returns the grouped event that matches both the object and the question, or null when
		/// there are no grouped events or no match. Exceptions are logged and also yield null.
		/// </summary>
		private EventItem GetEventForQuestion(QuestionFacade questionFacade)
		{
			try
			{
				if (State.SelectedGroupedEventItems != null && State.SelectedGroupedEventItems.Any())
				{
					return State.SelectedGroupedEventItems.FirstOrDefault(x => x.objectID == questionFacade.ObjectId && x.questionID == questionFacade.QuestionsID);
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				Logger.Instance.SendLog(ex, LogType.CRITICAL, nameof(GetEventForQuestion));
				return null;
			}
		}

		/// <summary>
		/// With grouped events present, keeps only questions that have an event for this object and
		/// blocks those whose event is submitted. For example, events for question 1 (submitted)
		/// and question 2 (not submitted), with questions 1, 2 and 3, leave 1 blocked, 2 open and 3
		/// removed. The list is changed in place. On an exception it is returned as modified so
		/// far.
		/// </summary>
		private List<QuestionFacade> SetGroupedEvents(List<QuestionFacade> controls)
		{
			try
			{
				if (State.SelectedGroupedEventItems != null && State.SelectedGroupedEventItems.Any())
				{
					var selectedGroupedEventForObject = State
										.SelectedGroupedEventItems
										.Where(x => !x.IsNotSubmited && x.Item.ObjectID == objectId)
										.ToList();
					var selectedGroupedEventForObjectQuestionIDS = selectedGroupedEventForObject.Select(x => x.Item.QuestionID.Value).ToList();
					var allGroupedEventForObject = State
										.SelectedGroupedEventItems
										.Where(x => x.Item.ObjectID == objectId)
										.ToList();
					var allGroupedEventForObjectQuestionIDS = allGroupedEventForObject.Select(x => x.Item.QuestionID.Value).ToList();
					controls.RemoveAll(x => !allGroupedEventForObjectQuestionIDS.Contains((int)x.QuestionsID));
					if (selectedGroupedEventForObject != null && selectedGroupedEventForObject.Any())
					{
						foreach (var item in controls)
						{
							if (selectedGroupedEventForObjectQuestionIDS.Contains((int)item.QuestionsID))
							{
								item.IsBlocked = true;
							}
						}
					}
					return controls;
				}
				else
				{
					return controls;
				}
			}
			catch (Exception ex)
			{
				Logger.Instance.SendLog(ex, LogType.CRITICAL, nameof(SetGroupedEvents));
				return controls;
			}
		}

		/// <summary>
		/// Runs only when parentControlId is non-zero and a setting for it has
		/// FullChecklistDoneRequired. This object's own mark is cleared first so it is not counted
		/// twice.
		/// </summary>
		private async Task CalculateMarkedRequiredChecklist()
		{
			if (parentControlId != 0)
			{
				var requiredProcessSettingsKey = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.RequiredProcessSettingsKey.ToString()));
				var requiredProcessSettings = await requiredProcessSettingsRepository.GetRequiredProcessSettings(requiredProcessSettingsKey, locationId, parentControlId);
				requiredProcessSettings = requiredProcessSettings.Where(x => x.FullChecklistDoneRequired).ToList();
				if (requiredProcessSettings != null && requiredProcessSettings.Any())
				{
					fullChecklistDoneRequired = true;
					checklistRepository.ClearMarkedRequiredChecklist(locationId, parentControlId, controlId, objectId);
					var markedChecklists = checklistRepository.MarkedRequiredChecklists(locationId, parentControlId);
					var allChecklists = await dataRepository.GetObjects(locationId, parentControlId, typesList);
					// This object is treated as the last missing one. For example, with 4 objects
					// and 3 others marked, 3 + 1 = 4 leaves Send as a real send. With only 2
					// marked, Accept mode stays on.
					if (markedChecklists.Count + 1 == allChecklists.Count)
					{
						FullChecklistRequiredMissing = false;
					}
					else
					{
						FullChecklistRequiredMissing = true;
					}
					TransactionNumber += markedChecklists.Sum(x => x.Transactions);
				}
			}
		}

		/// <summary>
		/// Removes this object's temporaries and their media files. Shared category values are
		/// cleared only when no checklist under the parent is still marked. This relies on obj
		/// having been loaded by LoadData.
		/// </summary>
		private async void Clear()
		{
			try
			{
				var temporaryRepository = Mvx.Resolve<ITemporaryRepository>();
				var transactionFiles = temporaryRepository.GetTransactionFiles(obj.ObjectID.Value, obj.LocationId, obj.ControlId);
				temporaryRepository.ClearTemporaryForObject(obj.ObjectID.Value, obj.LocationId, obj.ControlId);
				var resourceFileStore = Mvx.Resolve<IMvxFileStore>();
				foreach (var file in transactionFiles)
				{
					resourceFileStore.DeleteFile(Path.Combine(Constants.MediaFolder, file.Path));
				}
				if (checklistRepository.MarkedRequiredChecklistsCount(locationId, parentControlId) == 0)
				{
					var requiredProcessSettingsKey = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.RequiredProcessSettingsKey.ToString()));
					await requiredProcessSettingsRepository.ClearSharedCategoriesValue(requiredProcessSettingsKey, locationId, parentControlId);
				}
				base.OnBack();
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Only the top view model reacts. The cell is found by reference within Content, and its
		/// ids are passed to the issue history screen, with 0 used for any missing value.
		/// </summary>
		private void ShowIssueHistory(ShowIssueHistoryMessage message)
		{
			try
			{
				if (message.CellQuestion != null && IsTopViewModel)
				{
					int? localizationId = null;
					int? controlId = null;
					int? objectId = null;
					int? questionId = null;
					var cell = Content.FirstOrDefault(x => x == message.CellQuestion);
					if (cell != null)
					{
						localizationId = (int)cell.Item.LocalizationId;
						controlId = (int)cell.Item.ControlId;
						objectId = (int)cell.Item.ObjectId;
						questionId = (int)cell.Item.QuestionsID;
						ShowViewModel<IssueHistoryViewModel>(new
						{
							locationId = localizationId.HasValue ? localizationId.Value : 0,
							controlId = controlId.HasValue ? controlId.Value : 0,
							objectId = objectId.HasValue ? objectId.Value : 0,
							questionId = questionId.HasValue ? questionId.Value : 0
						});
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}
	}
}
