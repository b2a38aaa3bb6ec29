/*
 * Shared view-model logic: it resolves repositories and services from the MvvmCross container when
 * constructed, and keeps state that spans screens in the shared ViewState. It runs the sync path.
 * OnSychronization posts pending transactions in pages, then despatch advice and audit items, and
 * ends by publishing SyncMessage, which subscribed instances answer by recounting pending
 * transactions. FetchAllData pulls the organisation, master data, configs, branding, events,
 * activities, contacts and purchase orders in a fixed order, and State.IsRefreshDataInProgress
 * makes TryFetchData skip while it runs. ExceptionHandler maps failures to alerts, logs, a forced
 * update or a logout, and Logout clears state and drops push topics in the background.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using Cheesebaron.MvxPlugins.Connectivity;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Logger;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Plugins.WebBrowser;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
	public class ProjectBaseViewModel : BaseViewModel
	{
		/// <summary>
		/// Static, so one lock object is shared by every instance; it guards only the check-and-set
		/// of the per-instance isBusy flag in both ExecuteIfNotBusy overloads.
		/// </summary>
		private static object isBusyLock = new object();

		protected IUserRepository userRepository;
		protected ITransactionRepository transactionRepository;
		protected IFileService fileService;
		protected IDeviceInformation deviceInfo;
		protected IDataRepository dataRepository;
		protected IOrganizationRepository organizationRepository;
		protected IEventRepository eventRepository;
		protected ISettingsRepository settingsRepository;
		protected bool isAccessToMobileApplication;
		protected IPushNotification pushNotificationService;
		protected IShortcutBadger shortcutBadger;
		protected IPurchaseOrderRepository purchaseOrderRepository;
		/// <summary>
		/// Within this class it is assigned only in FetchAllData, not in InitServices, so it stays
		/// null until a fetch has run.
		/// </summary>
		protected IContactsRepository contactsRepository;
		protected IRequiredProcessSettingsRepository requiredProcessSettingsRepository;
		protected IChatRepository chatRepository;
		protected IDespatchAdviceRepository desadvRepository;
		protected IAuditRepository auditRepository;
		protected IActivityRepository activityRepository;
		protected ITemporaryRepository temporaryRepository;
		protected IReportTypesRepository reportTypesRepository;
		private MvxSubscriptionToken syncMessageToken;
		/// <summary>
		/// Set from the constructor argument; only when true does OnCreate subscribe to SyncMessage
		/// and keep the pending-transaction badge up to date.
		/// </summary>
		private bool syncEnable = false;
		/// <summary>
		/// Static, so a value set by one instance is seen by all; Logout sets it to true.
		/// </summary>
		protected static bool checkWarehouseSettings = false;
		protected static bool checkedForData = false;

		protected bool IsBusy => isBusy;
		/// <summary>
		/// Set by ExecuteIfNotBusy while its action runs, so a second call made meanwhile returns
		/// at once without running its action.
		/// </summary>
		private bool isBusy = false;

		private IConnectivity connectivity;
		private IMvxMessenger messenger;
		private IMvxWebBrowserTask webBrowser;

		/// <summary>
		/// The syncEnable choice must be known before OnCreate, so it is taken here. InitServices
		/// runs at once, so every repository field except contactsRepository is set before any
		/// lifecycle method is called.
		/// </summary>
		public ProjectBaseViewModel(bool syncEnable = false)
		{
			this.syncEnable = syncEnable;
			InitServices();
		}

		public bool IgnoreBranding { get; set; } = false;

		public virtual ILogger LoggerInstance => Galnolio.MvvmCross.Logger.Logger.Instance;
		public ITranslatePlugin Translate { get; private set; }
		public INotificator Notificator { get; private set; }

		/// <summary>
		/// These three are resolved lazily on first read and then cached in their backing fields;
		/// unlike the services in InitServices, they are not resolved at construction.
		/// </summary>
		public IConnectivity Connectivity => connectivity ?? (connectivity = Mvx.Resolve<IConnectivity>());
		public IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());
		public IMvxWebBrowserTask WebBrowser => webBrowser ?? (webBrowser = Mvx.Resolve<IMvxWebBrowserTask>());

		/// <summary>
		/// Resolved from the container in InitServices; view models share the same instance when
		/// the container registers it as a singleton, which is how branding, events and sync state
		/// reach other screens.
		/// </summary>
		public ViewState State { get; private set; }

		private string syncNumber;

		/// <summary>
		/// Text for the pending-transaction badge, filled by UpdateTransactionsToSync.
		/// </summary>
		public string SyncNumber
		{
			get => syncNumber;
			set => SetProperty(ref syncNumber, value);
		}

		private bool syncInfoVisible;

		/// <summary>
		/// True while at least one transaction waits to be sent, as counted by
		/// UpdateTransactionsToSync.
		/// </summary>
		public bool SyncInfoVisible
		{
			get => syncInfoVisible;
			set => SetProperty(ref syncInfoVisible, value);
		}

		public override void OnCreate()
		{
			base.OnCreate();
			if (syncEnable)
			{
				// Removes an earlier subscription so that a repeated OnCreate does not register a
				// second handler and run UpdateTransactionsToSync twice per message.
				if (syncMessageToken != null && Messenger.HasSubscriptionsFor<SyncMessage>())
				{
					Messenger.Unsubscribe<SyncMessage>(syncMessageToken);
				}

				// The handler runs for every SyncMessage, including the one OnSychronization
				// publishes in its finally block, so the badge is recounted after each sync
				// attempt.
				syncMessageToken = Messenger.Subscribe<SyncMessage>((message) =>
				{
					RaisePropertyChanged(() => IsAnimating);
					UpdateTransactionsToSync();
				});
			}

			LoggerInstance.Info("OnCreate " + GetType().Name);
		}

		public override void OnResume()
		{
			base.OnResume();
			// isAnimating is static, so another instance may have changed it while this screen was
			// hidden; raising the change here lets bindings read the current value.
			RaisePropertyChanged(() => IsAnimating);
			// ExceptionHandler and ShowQuestionScreen read CurrentViewModel, so this has to be set
			// on every resume and not only on create.
			State.CurrentViewModel = this;
			// Not awaited: branding loads in the background and the log line below can run before
			// it ends.
			LoadBranding();
			LoggerInstance.Info("OnResume " + GetType().Name);
		}

		/// <summary>
		/// Static, so every instance reports the same animation state; a sync started from one
		/// screen shows as running on the others.
		/// </summary>
		private static bool isAnimating = false;

		public bool IsAnimating
		{
			get
			{
				return isAnimating;
			}
			set
			{
				// Mirrors the value into the shared state, so code that reads ViewState sees
				// whether a sync is in progress without going through a view model.
				State.IsSyncInProgress = value;
				isAnimating = value;
				RaisePropertyChanged(() => IsAnimating);
			}
		}


		private bool isContinuousScanningEnabled;

		public bool IsContinuousScanningEnabled
		{
			get { return isContinuousScanningEnabled; }
			set { isContinuousScanningEnabled = value; }
		}

		/// <summary>
		/// The getter creates a default BrandingModel in the shared state when none exists yet, so
		/// bindings never get null. The setter stores the model, raises the change and then
		/// refreshes it.
		/// </summary>
		public BrandingModel Branding
		{
			get
			{
				if (State.Branding == null)
					State.Branding = new BrandingModel();

				return State.Branding;
			}
			set
			{
				State.Branding = value;
				RaisePropertyChanged(() => Branding);
				State.Branding.Refresh();
			}
		}

		private MvxCommand backCommand;
		/// <summary>
		/// Created on first read and then reused, so bindings always get the same command instance.
		/// </summary>
		public MvxCommand BackCommand
		{
			get
			{
				if (backCommand == null)
					backCommand = new MvxCommand(OnBack);

				return backCommand;
			}
		}


		/// <summary>
		/// Closes this view model; derived screens override it to change what Back does.
		/// </summary>
		protected virtual void OnBack()
		{
			Close(this);
		}

		/// <summary>
		/// Runs the action only when no other ExecuteIfNotBusy call is running on this instance; a
		/// call made while busy returns without running and without queuing. A null action just
		/// sets and clears the flag.
		/// </summary>
		protected void ExecuteIfNotBusy(Action action)
		{
			lock (isBusyLock)
			{
				if (isBusy)
				{
					return;
				}

				isBusy = true;
			}

			if (action != null)
			{
				action.Invoke();
			}

			// The flag is cleared under the same lock so that a check on another thread sees a
			// consistent value.
			lock (isBusyLock)
			{
				isBusy = false;
			}
		}

		/// <summary>
		/// Async twin of the method above: the busy flag stays set for the whole awaited task, not
		/// only until its first await, so taps made during the operation are dropped.
		/// </summary>
		protected async Task ExecuteIfNotBusy(Func<Task> action)
		{
			lock (isBusyLock)
			{
				if (isBusy)
				{
					return;
				}

				isBusy = true;
			}

			if (action != null)
			{
				await action.Invoke();
			}

			lock (isBusyLock)
			{
				isBusy = false;
			}
		}

		/// <summary>
		/// Every call to Mvx.Resolve here throws if its service is not registered, which would fail
		/// the constructor of any view model that derives from this class.
		/// </summary>
		protected void InitServices()
		{
			Notificator = Mvx.Resolve<INotificator>();
			Translate = Mvx.Resolve<ITranslatePlugin>();
			State = Mvx.Resolve<ViewState>();
			userRepository = Mvx.Resolve<IUserRepository>();
			transactionRepository = Mvx.Resolve<ITransactionRepository>();
			fileService = Mvx.Resolve<IFileService>();
			deviceInfo = Mvx.Resolve<IDeviceInformation>();
			dataRepository = Mvx.Resolve<IDataRepository>();
			organizationRepository = Mvx.Resolve<IOrganizationRepository>();
			eventRepository = Mvx.Resolve<IEventRepository>();
			settingsRepository = Mvx.Resolve<ISettingsRepository>();
			shortcutBadger = Mvx.Resolve<IShortcutBadger>();
			pushNotificationService = Mvx.Resolve<IPushNotification>();
			requiredProcessSettingsRepository = Mvx.Resolve<IRequiredProcessSettingsRepository>();
			chatRepository = Mvx.Resolve<IChatRepository>();
			purchaseOrderRepository = Mvx.Resolve<IPurchaseOrderRepository>();
			desadvRepository = Mvx.Resolve<IDespatchAdviceRepository>();
			auditRepository = Mvx.Resolve<IAuditRepository>();
			activityRepository = Mvx.Resolve<IActivityRepository>();
			temporaryRepository = Mvx.Resolve<ITemporaryRepository>();
			reportTypesRepository = Mvx.Resolve<IReportTypesRepository>();
		}

		/// <summary>
		/// Compares the app's major.minor version with the server minimum for the current platform.
		/// Only ForcedUpdateException leaves this method; any other failure, including a failed
		/// server call, is logged and swallowed.
		/// </summary>
		async protected Task CheckMinimalVersion()
		{
			try
			{
				float helperValue = 0;
				AppVersionResponse appVersion = await userRepository.GetMinimalAppVersion(deviceInfo.ReleaseVersion);

				string currentAppVersion = string.Empty;
				// Commas are turned into dots before splitting, so "2,15,3" and "2.15.3" both give
				// the parts 2, 15 and 3.
				List<string> valueList = deviceInfo.ReleaseVersion.Replace(",", ".").Split('.').ToList();
				if (valueList != null && valueList.Count >= 2)
				{
					// Keeps only the first two parts: "2.15.3" gives "2.15". A version with a
					// single part leaves the string empty, parsing fails and the else branch logs
					// a warning instead of blocking.
					currentAppVersion = valueList[0] + "." + valueList[1];
				}

				// A fixed culture with a dot as decimal separator keeps the parse independent of
				// the device locale.
				if (float.TryParse(currentAppVersion, NumberStyles.Float, new CultureInfo("en-GB"), out helperValue))
				{
					// Example: the device reports 2.15 and the server requires 2.2 on Android;
					// 2.15 < 2.2, so the update is forced. Platforms other than Android and iOS
					// are never blocked.
					if ((deviceInfo.Platform == PlatformType.Droid && helperValue < appVersion.AndroidVersion) ||
						(deviceInfo.Platform == PlatformType.IOS && helperValue < appVersion.IOSVersion))
					{
						throw new ForcedUpdateException(appVersion);
					}
				}
				else
				{
					var message = "Could Not Parse Current Version: " + deviceInfo.ReleaseVersion + " (" + currentAppVersion + ") in ProjectBaseViewModel.CheckMinimalVersion()";
					Galnolio.MvvmCross.Logger.Logger.Instance.Warning(message);
					Utils.Logger.Instance.SendLog(message, null, LogType.Error);
				}
			}
			catch (ForcedUpdateException ex)
			{
				// Rethrown so that the caller's ExceptionHandler can reach the
				// ForcedUpdateException branch and block the app; the general catch below would
				// otherwise swallow it.
				throw ex;
			}
			catch (Exception ex)
			{
				Galnolio.MvvmCross.Logger.Logger.Instance.Warning(ex.ToString());
				Utils.Logger.Instance.SendLog(ex);
			}
		}

		/// <summary>
		/// Returns at once while a full refresh is already running. Otherwise it fetches unless
		/// this is a resume that already has data and no explicit request: onResume=true,
		/// hasData=true and needsFetchData=false is the only mix that skips.
		/// </summary>
		async protected Task TryFetchData(bool onResume = false, bool needsFetchData = false, bool hasData = true)
		{
			if (State.IsRefreshDataInProgress)
			{
				return;
			}

			try
			{
				if (!hasData || !onResume || needsFetchData)
				{
					await FetchAllData();
					// Published only after a fetch that ended without an exception, so listeners
					// reload from fresh local data.
					Messenger.Publish(new RefreshDataMessage(this));
				}
			}
			catch (Exception ex)
			{
				// FetchAllData has already cleared the refresh flag before it rethrows, so a
				// failed fetch does not block later attempts.
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Sends local transactions in two passes, both paged by CurrentTransactionLimit. The limit
		/// works as an adaptive page size: any failure halves it, a full success puts it back to
		/// 50, and a limit of 0 is reset to 50 before the next run.
		/// </summary>
		async protected Task OnSychronization()
		{
			try
			{
				string appVersion = GetAppVersion();
				// Halving 1 gives 0 under integer division; without this reset the page count
				// below would divide by zero.
				if (DataAccess.Constants.CurrentTransactionLimit == 0)
					DataAccess.Constants.CurrentTransactionLimit = 50;

				// First pass: the transactions selected with the true flag are posted as they are,
				// without loading attached files and without turning on the sync animation.
				List<Transaction> workInProgressTransactions = transactionRepository.GetTransactionsByGuid(true);
				if (workInProgressTransactions != null && workInProgressTransactions.Any())
				{
					// Example: 120 transactions with a limit of 50 give 2.4, which rounds up to 3
					// pages of 50, 50 and 20 via Skip and Take.
					double pagesCount = ((double)workInProgressTransactions.Count() / DataAccess.Constants.CurrentTransactionLimit);
					for (int i = 0; i < Math.Ceiling(pagesCount); i++)
					{
						List<Transaction> transactionsList = workInProgressTransactions.Skip(i * DataAccess.Constants.CurrentTransactionLimit).Take(DataAccess.Constants.CurrentTransactionLimit).ToList();
						if (transactionsList != null && transactionsList.Any())
						{
							await transactionRepository.PostTransactions(appVersion, transactionsList, (log) => { OnLoggerWarning(log); });
						}
					}
				}

				// Second pass: the remaining transactions get their attachments read into base64
				// before sending, and the sync animation stays on until the finally block.
				List<Transaction> transactions = transactionRepository.GetTransactionsByGuid();
				if (transactions != null && transactions.Any())
				{
					IsAnimating = true;
					foreach (var transaction in transactions)
					{
						if (transaction.Files != null && transaction.Files.Any())
						{
							foreach (var transactionFile in transaction.Files)
							{
								// Files are read one at a time; a read failure stops the whole
								// sync and is handled by the general catch, which also halves the
								// limit.
								string base64File = await fileService.GetBase64FromPath(transactionFile.Path);
								transactionFile.Base64File = base64File;
							}
						}
					}

					List<string> idList = transactions.Select(x => x.Id.ToString()).ToList();
					string transactionMessage = StringExtensions.ListToString(idList);
					// The same id list is logged before and after sending, so a missing
					// "Transactions Sent" entry in the logs shows that the send did not finish.
					Utils.Logger.Instance.SendLog("Sending Transactions (" + DateTime.Now.ToString("hh:mm") + "): " + transactionMessage, null, LogType.Info);
					double pagesCount = ((double)transactions.Count() / DataAccess.Constants.CurrentTransactionLimit);
					for (int i = 0; i < Math.Ceiling(pagesCount); i++)
					{
						List<Transaction> transactionsList = transactions.Skip(i * DataAccess.Constants.CurrentTransactionLimit).Take(DataAccess.Constants.CurrentTransactionLimit).ToList();
						if (transactionsList != null && transactionsList.Any())
						{
							await transactionRepository.PostTransactions(appVersion, transactionsList, (log) => { OnLoggerWarning(log); });
						}
					}

					Utils.Logger.Instance.SendLog("Transactions Sent (" + DateTime.Now.ToString("hh:mm") + "): " + transactionMessage, null, LogType.Info);
					// A fully successful send restores the default page size, undoing any halving
					// from earlier failures.
					DataAccess.Constants.CurrentTransactionLimit = 50;

					// Outdated temporary data is cleared only when the server setting is present
					// and explicitly true; null or false leaves it alone.
					var checkEnabled = await dataRepository.GetClearOutdatedTemporary();
					if (checkEnabled != null)
					{
						if (checkEnabled.Enabled.HasValue)
						{
							if (checkEnabled.Enabled.Value)
							{
								temporaryRepository.ClearOutdatedTemporary((exceptionMessage) =>
								{
									Utils.Logger.Instance.SendLog("ProjectBaseViewModel.OnSychronization(): ClearOutdatedTemporary", exceptionMessage, LogType.Warning);
								});
							}
						}
					}
				}
			}
			catch (ServerConnectionException exception)
			{
				Notificator.ShowAlert(Translate.GetText("UnableToFinishOperationInternet"), Translate.GetText("Ok"), null);
				Utils.Logger.Instance.SendLog(exception.ToString(), exception.AdditionalMessage, LogType.Warning);
				// The next sync sends smaller pages after a connection failure, for example 50,
				// then 25, then 12.
				DataAccess.Constants.CurrentTransactionLimit /= 2;
			}
			catch (TransactionException exception)
			{
				// The server returned a per-transaction verdict. Warning and failed ids are
				// collected, and ids of event transactions get an "e" prefix, so "e42" and "42"
				// stay apart.
				if (exception.InvalidTransaction != null && (exception.InvalidTransaction.Failed.Any() || exception.InvalidTransaction.Warning.Any()))
				{
					var unsentTransactionsIds = exception.InvalidTransaction.Warning.Select(x => x.Transaction is EventTransaction ? "e" + x.ControlTransID.Value.ToString() : x.ControlTransID.Value.ToString()).ToList<string>();
					unsentTransactionsIds.AddRange(exception.InvalidTransaction.Failed.Select(x => x.Transaction is EventTransaction ? "e" + x.ControlTransID.Value.ToString() : x.ControlTransID.Value.ToString()).ToList<string>());
					unsentTransactionsIds = unsentTransactionsIds.ToList();

					var unsentTransactionsString = StringExtensions.ListToString(unsentTransactionsIds);
					var message = "Unsend transacion number:\n" + unsentTransactionsString;
					Utils.Logger.Instance.SendLog(message, null, LogType.Warning);

					foreach (TransactionWarningResponse transaction in exception.InvalidTransaction.Warning)
					{
						string transactionJson = transaction.ToString();
						Utils.Logger.Instance.SendLog("Invalid Transaction: " + transactionJson, null, LogType.Warning);
					}

					foreach (TransactionFailedResponse transaction in exception.InvalidTransaction.Failed)
					{
						string transactionJson = transaction.ToString();
						Utils.Logger.Instance.SendLog("Invalid Transaction: " + transactionJson, null, LogType.Warning);
					}

					// Each successful entry yields its transaction id, else its event instance id,
					// else its control id. A missing Successful list counts as an empty one, so no
					// unsent id is matched.
					var successTransIDs = exception.InvalidTransaction.Successful?.Select(x => (x.TransactionID.HasValue ? x.TransactionID.Value.ToString() : (x.EventInstanceID.HasValue ? x.EventInstanceID.Value.ToString() : x.ControlTransID.Value.ToString()))).ToList() ?? new System.Collections.Generic.List<string>();
					bool all = unsentTransactionsIds.All(x => successTransIDs.Contains(x));
					// The support alert is shown only when transactions are still stored locally
					// and at least one unsent id is not among the successful ones.
					if (transactionRepository.GetTransactionCount() > 0 && !all)
						Notificator.ShowAlert(Translate.GetText("UnableToFinishOperationContactSupport"), Translate.GetText("Ok"), null);
				}
				else
				{
					// A TransactionException without failed or warning entries falls back to the
					// general classification in ExceptionHandler.
					ExceptionHandler(exception);
				}
				DataAccess.Constants.CurrentTransactionLimit /= 2;
			}
			catch (Exception exception)
			{
				ExceptionHandler(exception);
				DataAccess.Constants.CurrentTransactionLimit /= 2;
			}
			finally
			{
				// Runs after success and after every caught failure, so despatch advice and audit
				// items are sent even when the main transactions were not; both helpers catch
				// their own errors.
				await SendDespatchAdviceTransactions();
				await SendAuditTransactions();
				IsAnimating = false;
				// Turns the animation off and notifies subscribers; every instance with syncEnable
				// then recounts its pending transactions.
				Messenger.Publish(new SyncMessage(this, false));
			}
		}

		/// <summary>
		/// Each send call happens only when local items of that kind exist, so an empty queue makes
		/// no network call. An error in comments stops the reports as well, since both share one
		/// catch.
		/// </summary>
		private async Task SendAuditTransactions()
		{
			try
			{
				var commentCount = auditRepository.GetAuditCommentTransactionsCount();
				if (commentCount > 0)
					await auditRepository.SendAuditCommentTransactions(GetAppVersion());

				var reportsCount = auditRepository.GetAuditReportTransactionsCount();
				if (reportsCount > 0)
					await auditRepository.SendAuditReportTransactions(GetAppVersion());
			}
			catch (Exception ex)
			{
				Utils.Logger.Instance.SendLog(ex);
			}
		}

		private async Task SendDespatchAdviceTransactions()
		{
			try
			{
				// The repository is resolved again here instead of using the desadvRepository
				// field.
				await Mvx.Resolve<IDespatchAdviceRepository>().SendDespatchAdviceTransactions(GetAppVersion(), (message) =>
				 {
					 Utils.Logger.Instance.SendLog("ProjectBaseViewModel.SendDespatchAdviceTransactions()", message, LogType.Info);

				 });
			}
			catch (Exception ex)
			{
				Utils.Logger.Instance.SendLog(ex);
			}
		}


		/// <summary>
		/// Classifies an exception and chooses the alert and log level. Branches are checked top to
		/// bottom, so a message containing "403" wins over any type check, and a
		/// SessionExpireException is handled before anything that only carries "401" further down.
		/// The caller attributes are filled by the compiler so logs point at the calling site.
		/// </summary>
		public void ExceptionHandler(Exception ex, Action closePopupAction = null, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
		{
			if (ex.Message.Contains("403"))
			{
				Notificator.ShowAlert(Translate.GetText("PermissionDeniedIssueAssignment"), Translate.GetText("Ok"), closePopupAction);
				Utils.Logger.Instance.SendLog(ex, LogType.Info, memberName, filePath, lineNumber);
			}
			else if ((ex.InnerException as WebException) != null)
			{
				WebException wex = ex.InnerException as WebException;
				LoggerInstance.Info(string.Format("{0}\n + {1}", wex.Status, wex.ToString()));
				Utils.Logger.Instance.SendLog(wex, LogType.Info, memberName, filePath, lineNumber);
				if (wex.Status.ToString() == "ConnectFailure" || wex.Status.ToString() == "NameResolutionFailure" || (wex.Status.ToString() == "UnknownError" && wex.Message.Contains("timed out")))
				{
					Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"), Translate.GetText("Ok"), closePopupAction);
				}
			}
			else if (ex.InnerException != null && ex.InnerException as HttpRequestException != null && ex.InnerException.InnerException as WebException != null)
			{
				WebException wex = ex.InnerException.InnerException as WebException;
				LoggerInstance.Info(string.Format("{0}\n + {1}", wex.Status, wex.ToString()));
				Utils.Logger.Instance.SendLog(wex, LogType.Info, memberName, filePath, lineNumber);
				if (wex.Status.ToString() == "ConnectFailure" || wex.Status.ToString() == "NameResolutionFailure" || (wex.Status.ToString() == "UnknownError" && wex.Message.Contains("timed out")))
				{
					Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"), Translate.GetText("Ok"), closePopupAction);
				}
			}
			else if (ex as HttpRequestException != null)
			{
				Utils.Logger.Instance.SendLog(ex, LogType.Error, memberName, filePath, lineNumber); ;
				Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"), Translate.GetText("Ok"), closePopupAction);
			}
			else if (ex as SessionExpireException != null || ex.Message.Contains("401"))
			{
				// Skipped while the login screen is current, so a failing call during login does
				// not stack session-expired alerts over it.
				if (State.CurrentViewModel.GetType() != typeof(LoginViewModel))
				{
					// For a SessionExpireException the wrapped InternalException is logged, which
					// holds the underlying cause rather than the wrapper.
					string exMessage = (ex as SessionExpireException) != null ? ((SessionExpireException)ex).InternalException.ToString() : ex.ToString();

					LoggerInstance.Error("Session Expired: " + exMessage);
					Utils.Logger.Instance.SendLog("Session Expired: " + exMessage, null, LogType.Error, memberName, filePath, lineNumber);
					// The alert goes through SessionExpireHelper; pressing Ok runs Logout.
					SessionExpireHelper.HandleSessionExpire(() =>
					{
						Notificator.ShowAlert(Translate.GetText("SessionExpired"), Translate.GetText("Ok"), Logout);
					});
				}
			}
			else if ((ex as TaskCanceledException) != null)
			{
				Utils.Logger.Instance.SendLog(ex, LogType.Info, memberName, filePath, lineNumber);
				Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"), Translate.GetText("Ok"), closePopupAction);
			}
			else if ((ex as AuthException) != null)
			{
				LoggerInstance.Warning(ex.ToString());
				Utils.Logger.Instance.SendLog(ex, LogType.Warning, memberName, filePath, lineNumber);
				if (closePopupAction != null)
				{
					closePopupAction.Invoke();
				}
			}
			else if ((ex as ForcedUpdateException) != null)
			{
				LoggerInstance.Error("ForcedUpdate: App has been blocked");
				Utils.Logger.Instance.SendLog("ForcedUpdate: App has been blocked", null, LogType.Error);

				AppVersionResponse appVersion = (ex as ForcedUpdateException).AppVersion;
				string version;
				if (deviceInfo.Platform == PlatformType.Droid)
				{
					version = appVersion.AndroidVersion.ToString();
				}
				else
				{
					version = appVersion.IOSVersion.ToString();
				}
				settingsRepository.SaveSettings(SettingsKeys.DownloadedAppVersion.ToString(), version);
				settingsRepository.SaveSettings(SettingsKeys.IsForceUpdateNeeded.ToString(), true.ToString());
				settingsRepository.SaveSettings(SettingsKeys.IsDbUpgradeNeeded.ToString(), appVersion.IsDbUpgradeNeeded.ToString());
				State.ClearAll();
				userRepository.Logout();
				ShowViewModel<LoginViewModel>(new { blocked = true });
			}
			else if ((ex as RefreshTokenException) != null)
			{
				if (State.CurrentViewModel.GetType() != typeof(LoginViewModel))
				{
					string message = "RefreshTokenException: " + ex.Message + "\n" + ex.InnerException?.ToString();
					LoggerInstance.Fatal(message);
					Utils.Logger.Instance.SendLog(message, null, LogType.Fatal);
					SessionExpireHelper.HandleSessionExpire(() =>
					{
						Notificator.ShowAlert(Translate.GetText("SessionExpired"), Translate.GetText("Ok"), Logout);
					});
				}
			}
			else if (!string.IsNullOrEmpty(ex.Message) && ex.Message.ToLower().Contains("unable to resolve host"))
			{
				Utils.Logger.Instance.SendLog(ex, LogType.Info, memberName, filePath, lineNumber);
				Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
			}
			else
			{
				LoggerInstance.Error(ex.ToString());
				Utils.Logger.Instance.SendLog(ex, LogType.Error, memberName, filePath, lineNumber);
				if (closePopupAction != null)
				{
					closePopupAction.Invoke();
				}
			}
		}

		/// <summary>
		/// Builds the version string sent with API calls: "iOS_" plus the release version on iOS,
		/// and "Android_$" plus the release version on every other platform.
		/// </summary>
		protected string GetAppVersion()
		{
			if (deviceInfo.Platform == PlatformType.IOS)
			{
				return "iOS_" + deviceInfo.ReleaseVersion;
			}

			return "Android_$" + deviceInfo.ReleaseVersion;
		}

		/// <summary>
		/// Adds the tab, a show-in-tab marker and the restore flag to the presentation values
		/// before showing the view model. A null tab leaves out the tab entry, and the restore flag
		/// is stored under the integer value of NavigationFlag.CanRestore.
		/// </summary>
		protected void ShowViewModelInTab(Type viewModelType, object parameterBundle, object presentationBundle, MvxRequestedBy requestedBy = null, int? tab = (int)QuaneTo.DataAccess.Tabs.None, bool canRestor = false)
		{
			IDictionary<string, string> presentationValues;
			if (presentationBundle != null)
				presentationValues = presentationBundle.ToSimplePropertyDictionary();
			else
				presentationValues = new Dictionary<string, string>();

			if (tab.HasValue)
				presentationValues.Add(QuaneTo.DataAccess.IntentKeys.Tab.ToString(), tab.ToString());

			presentationValues.Add(QuaneTo.DataAccess.IntentKeys.ShowInTab.ToString(), bool.TrueString);
			presentationValues.Add(((int)Galnolio.MvvmCross.Core.NavigationFlag.CanRestore).ToString(), Convert.ToString(canRestor));

			var tabPresentationBundle = new MvxBundle(presentationValues);
			base.ShowViewModel(viewModelType, parameterBundle, tabPresentationBundle, requestedBy);
		}

		/// <summary>
		/// The generic overload defaults tab to 0, not to Tabs.None as the non-generic one does.
		/// </summary>
		protected void ShowViewModelInTab<T>(object parameterBundle, object presentationBundle, MvxRequestedBy requestedBy = null, int? tab = 0, bool canRestor = false)
		{
			ShowViewModelInTab(typeof(T), parameterBundle, presentationBundle, requestedBy, tab, canRestor);
		}

		/// <summary>
		/// Async void, so the caller cannot await it; every exception, including an unknown type
		/// name from Enum.Parse, ends in ExceptionHandler.
		/// </summary>
		protected async void ShowQuestionScreen(string type, long id, long controlId, long locationId, long objectId, long parentControlId, bool isSaveButtonVisible = true, bool fullChecklistDoneRequired = false)
		{
			try
			{
			Type viewModel = null;
			QuestionType questionType = (QuestionType)Enum.Parse(typeof(QuestionType), type);
			// Types with no case here leave viewModel null, and that null is later passed on to
			// navigation.
			switch (questionType)
			{
				case QuestionType.Issue:
				case QuestionType.Deviation:
				case QuestionType.TextReadOnly:
				case QuestionType.DateTime:
				case QuestionType.IssueNoAttachment:
					viewModel = typeof(DeviationEventQuestionViewModel);
					break;
				case QuestionType.Attachment:
					viewModel = typeof(DeviationEventQuestionViewModel);
					break;
				case QuestionType.YesNo:
					viewModel = typeof(BoolQuestionViewModel);
					break;
				case QuestionType.Temperature:
					viewModel = typeof(TemperatureQuestionViewModel);
					break;
				case QuestionType.TemperatureScannable:
					viewModel = typeof(TemperatureQuestionViewModel);
					break;
				case QuestionType.Scale:
					viewModel = typeof(ScaleQuestionViewModel);
					break;
			}

			var question = await dataRepository.GetQuestion(id, locationId, objectId, controlId, parentControlId);
			if (question != null && question.OnlyCalendar)
			{
				// Calendar-only questions collect today's events for this question. The date is
				// compared field by field, so times of day do not matter.
				var calendarEvents = (await eventRepository.GetEvents(null, false)).Where(x => x.DateRun.Year == DateTime.Now.Year && x.DateRun.Month == DateTime.Now.Month && x.DateRun.Day == DateTime.Now.Day && x.QuestionID != null && x.QuestionID.Value == question.QuestionsID).ToList();
				// On the listed tab-host screens the app switches to the calendar tab with those
				// events highlighted instead of opening the question directly.
				if (State.CurrentViewModel is MainViewModel || State.CurrentViewModel is IssuesViewModel || State.CurrentViewModel is TemperatureViewModel || State.CurrentViewModel is EventsViewModel || State.CurrentViewModel is ChatViewModel)
				{
					State.HighlightedEvents = calendarEvents;
					Messenger.Publish(new ChangeTabMessage(this, DataAccess.Tabs.Calendar));
				}
				else
				{
					// Elsewhere the question opens only when an event or a group of events is
					// already selected; otherwise the main screen opens with the events
					// highlighted.
					if (State.SelectedEvent != null || State.SelectedGroupedEventItems != null)
						GalnolioShowViewModel(viewModel, new { questionId = id, controlId = controlId, locationId = locationId, objectId = objectId, parentControlId = parentControlId, isSaveButtonVisible = isSaveButtonVisible, fullChecklistDoneRequired = fullChecklistDoneRequired });
					else
					{
						State.HighlightedEvents = calendarEvents;
						GalnolioShowViewModel<MainViewModel>();
					}
				}
			}
			else
			{
				if (question != null)
				{
					if (question.IsTable.HasValue) 
					{
						// Table questions use their own screen on Android only; on iOS they fall
						// through to the type-based screen below.
						if (question.IsTable.Value && deviceInfo.Platform == PlatformType.Droid)
						{
							GalnolioShowViewModel(typeof(TableQuestionViewModel), new { questionId = id, controlId = controlId, locationId = locationId, objectId = objectId, parentControlId = parentControlId, isSaveButtonVisible = isSaveButtonVisible, fullChecklistDoneRequired = fullChecklistDoneRequired, type = type });
							return;
						}
					}
				}

				GalnolioShowViewModel(viewModel, new { questionId = id, controlId = controlId, locationId = locationId, objectId = objectId, parentControlId = parentControlId, isSaveButtonVisible = isSaveButtonVisible, fullChecklistDoneRequired = fullChecklistDoneRequired });
			}
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Refreshes the badge: for example 150 pending transactions show "99+" and SyncInfoVisible
		/// becomes true, while 0 hides it.
		/// </summary>
		protected void UpdateTransactionsToSync()
		{
			try
			{
				int transactionsCount = transactionRepository.GetTransactionCount();
				SyncInfoVisible = transactionsCount > 0;
				SyncNumber = transactionsCount > 99 ? "99+" : transactionsCount.ToString();
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Full refresh. It sets IsRefreshDataInProgress first and clears it on every exit path:
		/// the no-access return, the normal end, and the catch before rethrowing.
		/// </summary>
		async public Task FetchAllData(bool withOrganization = true)
		{
			State.IsRefreshDataInProgress = true;
			LoggerInstance.Info("ProjectBaseViewModel.FetchAlLData: Start");

			try
			{
				// Re-resolves these repositories from the container at each refresh, replacing the
				// instances that InitServices stored.
				organizationRepository = Mvx.Resolve<IOrganizationRepository>();
				dataRepository = Mvx.Resolve<IDataRepository>();
				eventRepository = Mvx.Resolve<IEventRepository>();
				purchaseOrderRepository = Mvx.Resolve<IPurchaseOrderRepository>();
				contactsRepository = Mvx.Resolve<IContactsRepository>();
				desadvRepository = Mvx.Resolve<IDespatchAdviceRepository>();

				string version = GetAppVersion();

				bool checkFetchData = false;
				Organisation organization = await organizationRepository.GetOrganization();

				if (organization == null)
				{
					// With no organisation stored locally, FetchOrganization also reports whether
					// the user may use the mobile app; when it says no, the user is sent down the
					// logout path and the refresh stops.
					isAccessToMobileApplication = await organizationRepository.FetchOrganization(version);
					// Marks that the organisation was just fetched, so the later withOrganization
					// step does not fetch it a second time.
					checkFetchData = true;

					if (!isAccessToMobileApplication)
					{
						NoAccessToMobileApp();
						State.IsRefreshDataInProgress = false;
						return;
					}
					else
					{
						organization = await organizationRepository.GetOrganization();
					}
				}

				if (organization == null)
				{
					Galnolio.MvvmCross.Logger.Logger.Instance.Error("FetchAllData() Organisation missing in db!");
					Utils.Logger.Instance.SendLog("FetchAllData() Organisation missing in db!", null, LogType.Error);
					if (string.IsNullOrEmpty(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString())))
					{
						Galnolio.MvvmCross.Logger.Logger.Instance.Error("FetchAllData() Organisation missing in settings!");
						Utils.Logger.Instance.SendLog("FetchAllData() Organisation missing in settings!", null, LogType.Error);
					}
					// Still no organisation after the fetch: it is treated as an expired session,
					// which ExceptionHandler later turns into a logout alert.
					throw new SessionExpireException(new Exception("Organisation missing"));
				}

				if (await organizationRepository.IsFetchDataNeeded(version, organization?.OrganisationId.ToString()))
				{
					DateTime updateDate = DateTime.Now;
					await dataRepository.FetchData(version, organization?.OrganisationId.ToString());
					// The timestamp is taken before the fetch, so changes made on the server
					// during the download still count as newer at the next check.
					organizationRepository.SaveOrganisationLastUpdate(organization.OrganisationId, updateDate, LastUpdateType.MasterData);
				}

				if (await organizationRepository.IsFetchRequiredProcessSettingsNeeded(version, organization?.OrganisationId.ToString()))
				{
					DateTime updateDate = DateTime.Now;
					requiredProcessSettingsRepository = Mvx.Resolve<IRequiredProcessSettingsRepository>();
					await requiredProcessSettingsRepository.FetchRequiredProcessSettings(version, organization?.OrganisationId.ToString());
					organizationRepository.SaveOrganisationLastUpdate(organization.OrganisationId, updateDate, LastUpdateType.SettingsMasterData);
				}
				
				// Configs and branding load on every refresh, with no need-check like the one on
				// master data.
				await dataRepository.FetchConfigs(version, organization?.OrganisationId.ToString());
				await LoadBranding();
				if (withOrganization && checkFetchData == false)
				{
					await organizationRepository.FetchOrganization(version);
					organization = await organizationRepository.GetOrganization();
					State.IsPremiumScannerEnabled = organization.PremiumScanner;
					State.IsMatrixPremiumScannerEnabled = organization.PremiumMatrixScanner;
				}

				// Events are fetched from 7 days back, or from the organisation's
				// NoDaysBackForDisplayEvents days back, up to one month ahead. For example, a
				// setting of 3 fetches from three days ago.
				DateTime startDate = DateTime.Now;
				DateTime fromDate = startDate.AddDays(-7);
				DateTime toDate = DateTime.Now.AddMonths(1);

				if (organization != null && organization.NoDaysBackForDisplayEvents != null)
					fromDate = DateTime.Now.AddDays(-1 * organization.NoDaysBackForDisplayEvents.Value);

				// Clearing the cached events makes later readers take the freshly fetched list.
				State.AllEvents = null;
				await eventRepository.FetchEvents(version, organization.OrganisationId, fromDate, toDate);

				// Activity data is optional: it loads only when the organisation has activities
				// and a user id is stored, and its failures are logged as warnings without
				// stopping the refresh.
				try
				{
					string userID = settingsRepository.GetSettingsValue(SettingsKeys.UserID.ToString());
					if (organization.Activity && !string.IsNullOrEmpty(userID))
					{
						await activityRepository.FetchActivities(GetAppVersion(), organization.OrganisationId, userID);
						await activityRepository.FetchPriorities(GetAppVersion(), organization.OrganisationId);
						await activityRepository.FetchStatuses(GetAppVersion(), organization.OrganisationId);
						await activityRepository.FetchTypes(GetAppVersion(), organization.OrganisationId);
						List<UserResponse> users = await userRepository.GetUsers(GetAppVersion(), organization.OrganisationId.ToString());
						if (users != null && users.Any())
						{
							State.ActivityUsers = users.Select(x => new QuaneTo.DataAccess.ActivityUser() { UserID = x.UserID, UserName = x.UserName }).ToList();
						}
					}
				}
				catch (Exception ex)
				{
					Utils.Logger.Instance.SendLog(ex, LogType.Warning);
				}

				// Report types and contacts share one catch, so a failure in report types also
				// skips contacts. A "401" here is only logged, not turned into a logout.
				try
				{
					await reportTypesRepository.FetchReportTypes(version, organization.OrganisationId.ToString());

					await contactsRepository.FetchContacts(version, organization.OrganisationId.ToString());
				}
				catch (Exception ex)
				{
					if (ex.Message.Contains("401"))
					{
						LoggerInstance.Info("Sesion expired\n" + ex.ToString());
						Utils.Logger.Instance.SendLog("Sesion expired\n" + ex.ToString(), null, LogType.Warning);
					}
					else
					{
						LoggerInstance.Info(ex.ToString());
						Utils.Logger.Instance.SendLog(ex, LogType.Warning);
					}
				}

				// May show a location picker when the organisation has several warehouses and none
				// is stored yet.
				Warehouse warehouse =  await CheckWarehouseSettings(organization);

				// Purchase orders and despatch advice load only for master-data organisations,
				// filtered by the external id of the selected warehouse; each failure is logged
				// without stopping the refresh.
				if (organization.MasterData)
				{
					await FetchPurchaseOrders(organization, GetAppVersion(), warehouse?.ExternalId);

					try
					{
						DateTime updateDate = DateTime.Now;

						await desadvRepository.FetchDespatchAdvice(organization.OrganisationId.ToString(), GetAppVersion(), warehouse?.ExternalId);
						organizationRepository.SaveOrganisationLastUpdate(organization.OrganisationId, updateDate, LastUpdateType.DespAdv);
					}
					catch (Exception ex)
					{
						Utils.Logger.Instance.SendLog(ex);
					}
				}

				DateTime updateDate2 = DateTime.Now;
				// Stored as text in day.month.year hour:minute form, 24-hour clock.
				string date = updateDate2.ToString("dd.MM.yyyy HH:mm");
				settingsRepository.SaveSettings(SettingsKeys.DateOfLastMasterDataUpdate.ToString(), date);

				Messenger.Publish(new ChatRefreshMessage(this));
				// Push-topic setup runs in the background, so the refresh ends without waiting for
				// the chat group call.
				RunInAsync(() => SubscribeOnSync(version, organization));

				State.IsRefreshDataInProgress = false;
			}
			catch (Exception ex)
			{
				State.IsRefreshDataInProgress = false;
				throw ex;
			}
		}

		/// <summary>
		/// Async void: the caller cannot await it. The progress view is shown only around the two
		/// need-checks and hidden again before the alert is shown, and also in the outer catch.
		/// </summary>
		protected async void FetchMasterDataIfNeeded(Action afterAcceptAction = null, Action afterCancelAction = null)
		{
			try
			{
				Organisation organization = await organizationRepository.GetOrganization();
				Warehouse warehouse = await CheckWarehouseSettings(organization);

				if (organization.MasterData)
				{
					ProgressView.Show();
					string version = GetAppVersion();
					bool isPOUpdateNeeded = await organizationRepository.IsPurchaseOrderFetchNeeded(version, organization.OrganisationId.ToString(), warehouse?.LocationId.ToString());
					bool isDesAdvUpdateNeeded = await organizationRepository.IsDespatchAdviceFetchNeeded(version, organization.OrganisationId.ToString(), warehouse?.LocationId.ToString());
					ProgressView.Hide();

					// The user gets a single alert; fetching starts only from its Ok callback, and
					// only the parts reported as needed are fetched.
					if (isPOUpdateNeeded || isDesAdvUpdateNeeded)
					{
						Notificator.ShowAlert(Translate.GetText("NewMasterDataToFetch"), Translate.GetText("Ok"), async () =>
						{
							try
							{
								ProgressView.Show();
								if (isPOUpdateNeeded)
									await FetchPurchaseOrders(organization, GetAppVersion(), warehouse?.ExternalId.ToString());

								// A despatch advice failure is reported separately, so it does not
								// hide a purchase-order result; afterAcceptAction runs even when
								// either fetch failed.
								try
								{
									if (isDesAdvUpdateNeeded)
									{
										DateTime updateDate = DateTime.Now;
										await desadvRepository.FetchDespatchAdvice(organization.OrganisationId.ToString(), GetAppVersion(), warehouse?.ExternalId.ToString());
										organizationRepository.SaveOrganisationLastUpdate(organization.OrganisationId, updateDate, LastUpdateType.DespAdv);
									}

								}
								catch (Exception ex)
								{
									ExceptionHandler(ex);
								}
							}
							catch (Exception ex)
							{
								ExceptionHandler(ex);
							}

							ProgressView.Hide();
							if (afterAcceptAction != null)
							{
								afterAcceptAction.Invoke();
							}

						});
					}
				}
			}
			catch (Exception ex)
			{
				ProgressView.Hide();
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Uses the stored brand when there is one and a default BrandingModel otherwise; either
		/// way the Branding setter stores it and refreshes the shared model.
		/// </summary>
		async private Task LoadBranding()
		{
			try
			{
				Brand brand = await dataRepository.GetBranding();
				if (brand != null)
				{
					Branding = new BrandingModel(brand);
				}
				else
				{
					Branding = new BrandingModel();
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Spreads scanned quantities from a report across the matching purchase-order lines on a
		/// worker thread, closes lines that are complete, and saves only the lines that changed.
		/// </summary>
		async protected Task UpdatePurchaseOrder(PurchaseOrderReportModel report, PODataCountType countType)
		{
			await Task.Run(async () =>
			{
				if (report != null)
				{
					try
					{
						List<PurchaseOrder> updatedItems = new List<PurchaseOrder>();
						List<PurchaseOrder> poItemsToUpdate = new List<PurchaseOrder>();
						Organisation organisation = await organizationRepository.GetOrganization();
						Warehouse warehouse = dataRepository.GetWarehouse(organisation.OrganisationId);
						// The report either lists several orders or names one; the matching lines
						// are read for the current warehouse.
						if (report.PurchaseOrders != null && report.PurchaseOrders.Any())
						{
							poItemsToUpdate = purchaseOrderRepository.GetPurchaseOrders(report.PurchaseOrders, warehouse?.ExternalId);
						}
						else
						{
							poItemsToUpdate = purchaseOrderRepository.GetPurchaseOrders(report.PurchaseOrder, warehouse?.ExternalId);
						}

						foreach (PurchaseOrderReportItemModel reportItem in report.PurchaseOrderReportItems)
						{
							// GTINs are compared as numbers, so "0123" and "123" match; a GTIN
							// that is not numeric throws and ends in ExceptionHandler.
							List<PurchaseOrder> poItems = poItemsToUpdate.Where(x => Convert.ToInt64(x.GTIN) == Convert.ToInt64(reportItem.GTIN) && x.LineNumber == reportItem.LineNumber && x.SubLineNumber == reportItem.SubLineNumber).ToList();

							int reportItemPalletsCount = reportItem.ScannedPallets;
							int reportItemSKUCount = reportItem.QTYReceived;

							// A report item with no pallets and no units leaves its lines
							// untouched.
							if (reportItemPalletsCount > 0 || reportItemSKUCount > 0)
							{
								foreach (PurchaseOrder poItem in poItems)
								{
									// Each matching line is reset before the quantities are shared
									// out again, so the report replaces earlier counts instead of
									// adding to them.
									poItem.NoOfDonePalletsRound = 0;
									poItem.QTYReceived = 0;

									bool isUpdated = false;

									if (reportItemSKUCount > 0)
									{
										// Capacity of this line: the ordered quantity, or 0 when
										// none is set, since QTYReceived was just reset.
										int resolvedQTY = poItem.QTYOrderd ?? (0 - poItem.QTYReceived ?? 0);

										// The last matching line takes whatever is left. Example:
										// 30 units over two lines ordered 20 each, the first takes
										// 20 and the last takes the remaining 10.
										if (poItems.IndexOf(poItem) == poItems.Count - 1)
										{
											poItem.QTYReceived += reportItemSKUCount;
											reportItemSKUCount = 0;
											isUpdated = true;
										}
										else
										{
											if (resolvedQTY > 0)
											{
												if (resolvedQTY >= reportItemSKUCount)
												{
													poItem.QTYReceived += reportItemSKUCount;
													reportItemSKUCount = 0;
												}
												else
												{
													poItem.QTYReceived += resolvedQTY;
													reportItemSKUCount -= resolvedQTY;
												}

												isUpdated = true;
											}
										}

									}

									if (reportItemPalletsCount > 0)
									{
										// Remaining pallet capacity: the planned count rounded up
										// minus the pallets already done. Example: 2.5 planned and
										// 1 done gives 3 - 1 = 2.
										double ceiledPalletsCount = Math.Ceiling(poItem.NoOfPalletsCount) - poItem.NoOfDonePalletsCount;

										// As with units, the last line takes every remaining
										// pallet, even beyond its capacity.
										if (poItems.IndexOf(poItem) == poItems.Count - 1)
										{
											if (poItem.NoOfDonePalletsRound != null)
											{
												poItem.NoOfDonePalletsRound += reportItemPalletsCount;
											}
											else
											{
												poItem.NoOfDonePalletsRound = reportItemPalletsCount;
											}
											reportItemPalletsCount = 0;
											isUpdated = true;
										}
										else
										{
											if (ceiledPalletsCount > 0)
											{
												if (ceiledPalletsCount >= reportItemPalletsCount)
												{
													if (poItem.NoOfDonePalletsRound != null)
													{
														poItem.NoOfDonePalletsRound += reportItemPalletsCount;
													}
													else
													{
														poItem.NoOfDonePalletsRound = reportItemPalletsCount;
													}
													reportItemPalletsCount = 0;
												}
												else
												{
													if (poItem.NoOfDonePalletsRound != null)
													{
														poItem.NoOfDonePalletsRound += (int)ceiledPalletsCount;
													}
													else
													{
														poItem.NoOfDonePalletsRound = (int)ceiledPalletsCount;
													}
													reportItemPalletsCount -= (int)ceiledPalletsCount;
												}
												isUpdated = true;
											}
										}
									}

									if (isUpdated == true)
									{
										updatedItems.Add(poItem);
									}

									// Completion depends on the count type: by pallets it uses
									// IsPalletsDone, otherwise received units must reach the
									// ordered quantity and both must be set.
									if (countType == PODataCountType.ByPallets)
									{
										if (poItem.IsPalletsDone)
										{
											poItem.DoneStatus = true;
											poItem.OrderStatesEnum = OrderStatusEnum.Close;
										}
									}
									else
									{
										if (poItem.QTYReceived >= poItem.QTYOrderd && poItem.QTYReceived != null && poItem.QTYOrderd != null)
										{
											poItem.DoneStatus = true;
											poItem.OrderStatesEnum = OrderStatusEnum.Close;
										}
									}
								}
							}
						}

						if (updatedItems.Any())
						{
							// The order that is open on screen gets the new counts copied over, so
							// it shows them without a reload.
							if (State.PurchaseOrderModelToUpdate != null)
							{
								PurchaseOrder updatedPurchaseOrderItem = updatedItems.FirstOrDefault(x => x.Id == State.PurchaseOrderModelToUpdate.Item.Id);
								if (updatedPurchaseOrderItem != null)
								{
									State.PurchaseOrderModelToUpdate.Item.NoOfDonePalletsRound = updatedPurchaseOrderItem.NoOfDonePalletsRound;
									State.PurchaseOrderModelToUpdate.Item.QTYReceived = updatedPurchaseOrderItem.QTYReceived;
								}

							}
							purchaseOrderRepository.UpdatePurchaseOrder(updatedItems);
						}

						updatedItems = null;
					}
					catch (Exception ex)
					{
						ExceptionHandler(ex);
					}
				}
			});
		}

		/// <summary>
		/// Fetches purchase orders and records the fetch time; failures are logged as warnings and
		/// never reach the caller.
		/// </summary>
		async protected Task FetchPurchaseOrders(Organisation organisation, string appVersion, string warehouse = null)
		{
			try
			{
				DateTime updateDate = DateTime.Now;
				await purchaseOrderRepository.FetchPurchaseOrders(organisation.OrganisationId.ToString(), null, appVersion, warehouse);
				organizationRepository.SaveOrganisationLastUpdate(organisation.OrganisationId, updateDate, LastUpdateType.PurchaseOrder);
			}
			catch (Exception ex)
			{
				Galnolio.MvvmCross.Logger.Logger.Instance.Warning(ex.ToString());
				Utils.Logger.Instance.SendLog(ex, LogType.Warning);
			}
		}

		/// <summary>
		/// Returns the stored warehouse for the organisation. If there is none it loads the list:
		/// one entry is chosen and stored at once, several open a picker, and a cancelled pick, an
		/// empty list or any error returns null.
		/// </summary>
		async protected Task<Warehouse> CheckWarehouseSettings(Organisation organisation)
		{
			try
			{
				Warehouse warehouseSettings;
				warehouseSettings =  dataRepository.GetWarehouse(organisation.OrganisationId);

				if (warehouseSettings == null)
				{
					List<Warehouse> warehouses = await dataRepository.GetWarehouses();

					if (warehouses != null && warehouses.Any())
					{
						if (warehouses.Count > 1)
						{
							// Awaits the user's choice from a list popup whose entries show each
							// warehouse name.
							var item = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("SelectLocation"), new List<ListPopupItem>(warehouses.Select(x => new ListPopupItem(x, x.Name))));
							if (item != null && item.Item != null)
							{
								warehouseSettings = item.Item as Warehouse;

								if (warehouseSettings != null)
								{
									dataRepository.SetWarehouse(warehouseSettings);
									return warehouseSettings;
								}
							}
						}
						else
						{
							warehouseSettings = warehouses.FirstOrDefault();
							dataRepository.SetWarehouse(warehouseSettings);

							return warehouseSettings;
						}
					}

					return null;
				}

				return warehouseSettings;
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
				return null;
			}
		}


		protected void CloseApp()
		{
			// Kills the current process at once, with no lifecycle callbacks.
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Reloads the user's chat groups into the shared state and subscribes their push topics
		/// again; any failure is only logged.
		/// </summary>
		async private Task SubscribeOnSync(string version, Organisation organization)
		{
			try
			{
				await GetUserGroups(version, organization.OrganisationId.ToString());
				if (State.ChatGroups != null && State.ChatGroups.Count > 0)
					UnsubscribeUserGroupFromTopic();
				// Runs even when no groups were loaded; with a null list it does nothing.
				SubscribeUserGroupToTopic();
			}
			catch (Exception ex)
			{
				Utils.Logger.Instance.SendLog(ex);
			}
		}

		private void SubscribeUserGroupToTopic()
		{
			if (State.ChatGroups != null)
			{
				foreach (ChatGroup group in State.ChatGroups)
				{
					pushNotificationService.SubscribeToGroupTopic(group.Name);
				}
			}
		}

		private void UnsubscribeUserGroupFromTopic()
		{
			if (State.ChatGroups != null)
			{
				foreach (ChatGroup group in State.ChatGroups)
				{
					pushNotificationService.UnsubscribeFromGroupTopic(group.Name);
				}
			}
		}
		/// <summary>
		/// An empty organisation id returns without a call; a non-numeric one makes int.Parse
		/// throw. Groups are stored sorted by name, and an empty response stores null.
		/// </summary>
		async private Task GetUserGroups(string version, string organisationId)
		{
			if (string.IsNullOrEmpty(organisationId))
			{
				return;
			}
			ChatGroupsResponse response = await chatRepository.GetMessageGroups(version, int.Parse(organisationId), false);
			if (response != null && response.Results != null && response.Results.Count > 0)
				State.ChatGroups = response.Results?.OrderBy(x => x.Name).ToList();
			else
				State.ChatGroups = null;
		}

		/// <summary>
		/// Reads the user name and id only for the log text, then shows the no-access alert through
		/// the session-expire helper, whose Ok button logs out.
		/// </summary>
		protected void NoAccessToMobileApp()
		{
			string name = settingsRepository.GetSettingsValue(SettingsKeys.UserName.ToString());
			string id = settingsRepository.GetSettingsValue(SettingsKeys.UserID.ToString());
			SessionExpireHelper.HandleSessionExpire(() =>
			{
				Notificator.ShowAlert(Translate.GetText("NoAccessToMobileApp"), Translate.GetText("Ok"), Logout);
			});
			Galnolio.MvvmCross.Logger.Logger.Instance.Warning("User " + name + " (" + id + ") do not have access to the Mobile Application.");
			Utils.Logger.Instance.SendLog("User " + name + " (" + id + ") do not have access to the Mobile Application.", null, LogType.Warning);
		}

		/// <summary>
		/// Unsubscribes organisation, user and group push topics. The saved groups are put back
		/// into State because the group unsubscribe reads them from there, or they are fetched when
		/// none were saved. The logout callback runs in finally, so a failed unsubscribe still logs
		/// out.
		/// </summary>
		async private Task UnsubscribeOnLogout(List<ChatGroup> chatGroups, string organisationId, string userId, Action handleLogout)
		{
			try
			{
				pushNotificationService.UnsubscribeFromOrganisationTopic(organisationId);
				pushNotificationService.UnsubscribeFromUserTopic(userId);
				State.ChatGroups = chatGroups;
				if (State.ChatGroups == null)
				{
					await GetUserGroups(GetAppVersion(), organisationId);
				}
				UnsubscribeUserGroupFromTopic();
				State.ChatGroups = null;
			}
			catch (Exception ex)
			{
				Utils.Logger.Instance.SendLog(ex);
			}
			finally
			{
				handleLogout?.Invoke();
			}
		}

		/// <summary>
		/// The chat groups are copied before ClearAll wipes the shared state; the background
		/// unsubscribe then uses that copy. Navigation to login happens at once, without waiting
		/// for the unsubscribe.
		/// </summary>
		protected void Logout()
		{
			try
			{
				checkWarehouseSettings = true;
				string organisationId = settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString());
				string userId = settingsRepository.GetSettingsValue(SettingsKeys.UserID.ToString());
				var chatGroups = State.ChatGroups?.Clone();
				State.ClearAll();
				RunInAsync(() => UnsubscribeOnLogout(chatGroups, organisationId, userId, () =>
				{
					userRepository.Logout();
				}));

				if (!(this is LoginViewModel))
				{
					GalnolioShowViewModel<LoginViewModel>(null, true);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Sends each warning from a transaction post both to the local logger and to the remote
		/// log.
		/// </summary>
		private void OnLoggerWarning(string log)
		{
			LoggerInstance.Warning(log);
			Utils.Logger.Instance.SendLog(log, null, LogType.Warning);
		}
	}
}
