/*
 * Drives the app's main screen: the tab bar, the side flyout menu, the sync status and the
 * open-issues badge. OnResume refreshes user info and fills the flyout. It then re-subscribes to
 * messenger messages, keeping the tokens in static fields so a later resume or suspend can remove
 * the earlier subscription. Finally it starts a background sync and loads the tabs. OnSync checks
 * the app version and the organization, loads chat issues and synchronizes. It may then fetch full
 * data behind a progress popup, refresh the flyout and offer biometric login. Menu and tab lists
 * come from dataRepository, with hard-coded defaults when nothing usable is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
	public class MainViewModel : ProjectBaseViewModel
	{
		IUserRepository userRepository;
		ITransactionRepository transactionRepository;
		IScanner scanner;
		IChatRepository chatRepository;
		IOrganizationRepository organizationRepository;

		/// <summary>
		/// Tokens are static, so they are shared by every MainViewModel instance; before most
		/// subscriptions OnResume unsubscribes the token left by the previous resume so handlers do
		/// not pile up.
		/// </summary>
		static MvxSubscriptionToken flyoutToken;
		static MvxSubscriptionToken syncMessageToken;
		static MvxSubscriptionToken openIssuesCountUpdateMessageToken;
		static MvxSubscriptionToken changeTabMessageToken;
		static MvxSubscriptionToken refreshDataMessageToken;

		/// <summary>
		/// Number of pending transactions from GetTransactionCount(false); recomputed in OnSync and
		/// InitializeFlyoutData.
		/// </summary>
		int toSync;

		string appVersion;

		/// <summary>
		/// Set through Init(bool); forces TryFetchData on the next OnSync, which then clears it.
		/// </summary>
		bool needsFetchData;
		/// <summary>
		/// One-shot flag set by Init(string); CheckFingerprintSettings clears it before prompting,
		/// so the prompt appears at most once per flag set.
		/// </summary>
		bool checkFingerprintSettings;

		public ProgressPopupModel ProgressModel { get; set; }

		Tabs? selectedTab;
		public Tabs? SelectedTab
		{
			get { return selectedTab; }
			set { SetProperty(ref selectedTab, value); }
		}

		List<MenuItem> enabledMenuItems;
		public List<MenuItem> EnabledMenuItems
		{
			get { return enabledMenuItems; }
			set
			{
				// Compares the ListToString text of the old and new lists; when both match
				// (including both null) SetProperty is skipped, so reloading identical menu items
				// raises no change notification.
				if (value?.Select(x => x.ToString()).ToList().ListToString() != enabledMenuItems?.Select(x => x.ToString()).ToList().ListToString())
				{
					SetProperty(ref enabledMenuItems, value);
				}
			}
		}

		List<Tabs> enabledTabs;
		public List<Tabs> EnabledTabs
		{
			get { return enabledTabs; }
			set
			{
				// Same text comparison as EnabledMenuItems, so re-reading identical tabs does not
				// rebind the tab bar.
				if (value?.Select(x => x.ToString()).ToList().ListToString() != enabledTabs?.Select(x => x.ToString()).ToList().ListToString())
				{
					SetProperty(ref enabledTabs, value);
				}
			}
		}

		List<CellMenu> menu;
		public List<CellMenu> Menu
		{
			get { return menu; }
			set { SetProperty(ref menu, value); }
		}

		string userName;
		public string UserName
		{
			get { return userName; }
			set { SetProperty(ref userName, value); }
		}

		string lastSymchronization;
		public string LastSynchronization
		{
			get { return lastSymchronization; }
			set { SetProperty(ref lastSymchronization, value); }
		}

		string syncInformation;
		public string SyncInformation
		{
			get { return syncInformation; }
			set { SetProperty(ref syncInformation, value); }
		}

		bool flyoutVisible = true;
		public bool FlyoutVisible
		{
			get { return flyoutVisible; }
			set { SetProperty(ref flyoutVisible, value); }
		}

		public int OpenIssues
		{
			get { return State.OpenIssues; }
			set
			{
				// The value lives in shared State; both derived properties are raised here because
				// they are computed from it and have no setters of their own.
				State.OpenIssues = value;
				RaisePropertyChanged(() => OpenIssuesInfoVisible);
				RaisePropertyChanged(() => OpenIssuesText);
			}
		}

		public bool OpenIssuesInfoVisible => OpenIssues > 0;

		/// <summary>
		/// Caps the badge text, e.g. 7 gives "7" and 12 gives "9+".
		/// </summary>
		public string OpenIssuesText => OpenIssues <= 9 ? OpenIssues.ToString() : "9+";

		MvxCommand<CellMenu> menuSelection;
		public MvxCommand<CellMenu> MenuSelection
		{
			get
			{
				return menuSelection ?? (menuSelection = new MvxCommand<CellMenu>(OnMenuSelected));
			}
		}

		MvxCommand scannerCommand;
		public MvxCommand ScannerCommand
		{
			get
			{
				return scannerCommand ?? (scannerCommand = new MvxCommand(OnBarCode));
			}
		}

		MvxCommand syncCommand;
		public MvxCommand SyncCommand
		{
			get
			{
				// A manual sync calls OnSync with onResume false, so it can trigger a full data
				// fetch when no transactions are pending.
				return syncCommand ?? (syncCommand = new MvxCommand(() => RunInAsync(() => OnSync())));
			}
		}

		public MainViewModel(IUserRepository userRepository,
			ITransactionRepository transactionRepository,
			IScanner scanner,
			IChatRepository chatRepository,
			IOrganizationRepository organizationRepository) : base(true)
		{
			this.userRepository = userRepository;
			this.transactionRepository = transactionRepository;
			this.scanner = scanner;
			this.chatRepository = chatRepository;
			this.organizationRepository = organizationRepository;

			// Cached once; LoadChatIssues and FetchOrganization send it to the server.
			appVersion = GetAppVersion();

			// InitalizeMenu is async void and is not awaited, so Menu is filled some time after
			// construction.
			InitalizeMenu();

			ProgressModel = new ProgressPopupModel(false);
			ProgressModel.Information = Translate.GetText("ProgressInformation");

			CheckIfDeviceIsRooted();
		}

		public void Init(bool needsFetchData)
		{
			this.needsFetchData = needsFetchData;
		}

		/// <summary>
		/// When RequestType equals Constants.MainViewParametersValue, it arms the fingerprint
		/// prompt and checkWarehouseSettings for the coming sync.
		/// </summary>
		public void Init(string RequestType)
		{
			if (RequestType == Constants.MainViewParametersValue) {
				checkFingerprintSettings = true;
				checkWarehouseSettings = true;
			}
		}

		/// <summary>
		/// async void: RefreshUserInfo is awaited first so the flyout and sync below see the
		/// refreshed user settings.
		/// </summary>
		public override async void OnResume()
		{
			base.OnResume();

			State.GoBackOnMainView = false;

			await RefreshUserInfo();

			InitializeFlyoutData();

			flyoutToken = Messenger.Subscribe<FlyoutVisibleMessage>((message) => OnFlyoutVisibleChange(message));

			// A sync started elsewhere is still running: mark animating (which also makes OnSync
			// return early) and listen for its end to stop the animation and refresh the flyout.
			if (!IsAnimating && State.IsSyncInProgress)
			{
				IsAnimating = State.IsSyncInProgress;

				if (syncMessageToken != null && Messenger.HasSubscriptionsFor<SyncMessage>())
				{
					Messenger.Unsubscribe<SyncMessage>(syncMessageToken);
				}

				syncMessageToken = Messenger.Subscribe<SyncMessage>((SyncMessage message) =>
				{
					if (!message.IsSyncInProgress)
					{
						IsAnimating = false;

						InitializeFlyoutData();
					}
				}, MvxReference.Strong);
			}

			if (openIssuesCountUpdateMessageToken != null && Messenger.HasSubscriptionsFor<OpenIssuesCountUpdateMessage>())
			{
				Messenger.Unsubscribe<OpenIssuesCountUpdateMessage>(openIssuesCountUpdateMessageToken);
			}
			// Strong references keep these lambda handlers alive; without them the messenger could
			// drop the subscription once the closure is collected.
			openIssuesCountUpdateMessageToken = Messenger.Subscribe<OpenIssuesCountUpdateMessage>((OpenIssuesCountUpdateMessage message) =>
			{
				UpdateOpenIssuesCounter();
			}, MvxReference.Strong);

			if (changeTabMessageToken != null && Messenger.HasSubscriptionsFor<ChangeTabMessage>())
			{
				Messenger.Unsubscribe<ChangeTabMessage>(changeTabMessageToken);
			}
			changeTabMessageToken = Messenger.Subscribe<ChangeTabMessage>((ChangeTabMessage message) =>
			{
				// Only the HighlightedEvents tab triggers a check; other tab messages are ignored
				// here.
				if (message.Tab == Tabs.HighlightedEvents)
				{
					CheckHighlightedEvents();
				}
			}, MvxReference.Strong);

			if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
			{
				Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
			}
			refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>((RefreshDataMessage message) =>
			{
				InitializeTabs();
				InitalizeMenu();
			}, MvxReference.Strong);

			// Not awaited, so the tabs, highlighted events and badge below are set up while the
			// sync runs.
			RunInAsync(() => OnSync(true));

			InitializeTabs();

			CheckHighlightedEvents();

			UpdateOpenIssuesCounter();
		}

		public override void OnSuspend()
		{
			base.OnSuspend();

			if (syncMessageToken != null && Messenger.HasSubscriptionsFor<SyncMessage>())
			{
				Messenger.Unsubscribe<SyncMessage>(syncMessageToken);
			}

			if (flyoutToken != null && Messenger.HasSubscriptionsFor<FlyoutVisibleMessage>())
			{
				Messenger.Unsubscribe<FlyoutVisibleMessage>(flyoutToken);
			}

			if (openIssuesCountUpdateMessageToken != null && Messenger.HasSubscriptionsFor<OpenIssuesCountUpdateMessage>())
			{
				Messenger.Unsubscribe<OpenIssuesCountUpdateMessage>(openIssuesCountUpdateMessageToken);
			}

			if (changeTabMessageToken != null && Messenger.HasSubscriptionsFor<ChangeTabMessage>())
			{
				Messenger.Unsubscribe<ChangeTabMessage>(changeTabMessageToken);
			}
		}

		/// <summary>
		/// Main sync pipeline; every failure in it, including a SessionExpireException rethrown by
		/// LoadChatIssues, ends in ExceptionHandler.
		/// </summary>
		async Task OnSync(bool onResume = false)
		{
			try
			{
				// Skips the run while another sync animation is active, so resume and button syncs
				// do not overlap it.
				if (IsAnimating)
				{
					return;
				}

				await CheckMinimalVersion();

				var organization = await organizationRepository.GetOrganization();
				// No stored organization: fetch it. A false result means the account has no mobile
				// access, and the sync stops after NoAccessToMobileApp.
				if (organization == null)
				{
					isAccessToMobileApplication = await organizationRepository.FetchOrganization(appVersion);

					if (!isAccessToMobileApplication)
					{
						NoAccessToMobileApp();
						return;
					}

					organization = await organizationRepository.GetOrganization();
				}

				State.IsPremiumScannerEnabled = organization.PremiumScanner;
				State.IsMatrixPremiumScannerEnabled = organization.PremiumMatrixScanner;

				// On resume, chat issues load here only when State has none yet; otherwise they
				// reload after a data fetch below.
				if (State.ChatIssues == null && onResume)
				{
					await LoadChatIssues();
				}

				var result = transactionRepository.GetTransactionCount(true);

				await OnSychronization();

				// A data refresh started during synchronization takes over, so the rest of this
				// run is skipped.
				if (State.IsRefreshDataInProgress)
				{
					return;
				}

				toSync = transactionRepository.GetTransactionCount(false);

				var hasData = true;

				// HasData is queried only on the first pass; later passes assume data exists.
				if (!checkedForData)
				{
					checkedForData = true;

					hasData = await dataRepository.HasData();
				}

				// Fetch when there is no data, when forced by needsFetchData, or on a manual sync
				// with nothing pending. For example, onResume true, toSync 3 and hasData true
				// gives no fetch, while onResume false and toSync 0 gives one.
				if (!hasData || ((!onResume && toSync == 0) || needsFetchData))
				{
					// The popup is shown and hidden on the main thread because OnSync runs off it
					// via RunInAsync.
					RunOnMainThread(() => ProgressModel.IsShown = true);

					await TryFetchData(onResume, needsFetchData, hasData);

					needsFetchData = false;

					RunOnMainThread(() => ProgressModel.IsShown = false);

					await LoadChatIssues();
				}

				if (organization != null)
				{
					string appVersion = GetAppVersion();
					// Calls BlobOrganisation with a freshly read app version and the organization
					// id after each completed sync.
					await organizationRepository.BlobOrganisation(appVersion, organization.OrganisationId);
				}

				InitializeFlyoutData();
				// Runs last, so any biometric prompt appears only after a sync got this far
				// without returning early.
				CheckFingerprintSettings();
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		void CheckFingerprintSettings()
		{
			try
			{
				if (checkFingerprintSettings)
				{
					checkFingerprintSettings = false;

					var FingerprintRepository = Mvx.Resolve<IFingerprintRepository>();
					var fingerprintService = Mvx.Resolve<IFingerprintService>();

					var fingerprintFromConfigString = settingsRepository.GetSettingsValue(SettingsKeys.Username.ToString());
					var result = fingerprintService.IsAvailable();
					var isFingerprintRegistered = FingerprintRepository.IsRegistered();

					// Prompts only when some biometry is available and none is registered yet; the
					// wording depends on the biometry type and, for fingerprints, on the platform.
					if (result.Result != BiometryType.None && !isFingerprintRegistered)
					{
						var message = string.Empty;
						if (result.Result == BiometryType.Fingerprint)
						{
							if (deviceInfo.Platform == Galnolio.MvvmCross.Core.PlatformType.IOS)
							{
								message = Translate.GetText("EnableTouchIdToLogin");
							}
							else
							{
								message = Translate.GetText("EnableFingerprintToLogin");
							}
						}
						else if (result.Result == BiometryType.Face)
						{
							message = Translate.GetText("EnableFaceIdToLogin");
						}
						else
						{
							// Any other biometry type gets no prompt.
							return;
						}

						// The final callback starts registration; a successful registration is
						// handed to OnFingerprintRegister, and a null fingerprint shows an error
						// alert.
						Notificator.ShowAlert(message, Translate.GetText("No"), Translate.GetText("Yes"), null, () =>
						{
							fingerprintService.Register((fingerprint, error) =>
							{
								if (fingerprint != null)
								{
									RunInAsync(() => OnFingerprintRegister(fingerprint));
								}
								else
								{
									Notificator.ShowAlert(Translate.GetText("RegisterFingerprintError"));
								}
							});
						});
					}
				}
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		async void OnFingerprintRegister(Fingerprint fingerprint)
		{
			// The hide call sits after the try/catch, so the popup closes whether registration
			// succeeds or fails.
			RunOnMainThread(() => ProgressModel.IsShown = true);

			try
			{
				var FingerprintRepository = Mvx.Resolve<IFingerprintRepository>();
				var appVersion = GetAppVersion();

				await FingerprintRepository.Register(fingerprint, appVersion);
			}
			catch (Exception e)
			{
				Notificator.ShowAlert(Translate.GetText("RegisterFingerprintError"));
				ExceptionHandler(e);
			}

			RunOnMainThread(() => ProgressModel.IsShown = false);
		}

		async Task LoadChatIssues()
		{
			try
			{
				var organizationString = settingsRepository.GetSettingsValue(SettingsKeys.Organization.ToString());
				// Without a stored organization id the badge is reset to zero and nothing is
				// requested.
				if (string.IsNullOrEmpty(organizationString))
				{
					LoggerInstance.Error("MainViewModel.LoadChatIssues(): missing organization");
					QuaneTo.Core.Utils.Logger.Instance.SendLog("MainViewModel.LoadChatIssues(): missing organization");

					OpenIssues = 0;

					return;
				}

				// A non-numeric setting throws here and is handled by the general catch below,
				// leaving OpenIssues unchanged.
				var organizationId = int.Parse(organizationString);

				var result = await chatRepository.GetMessages(appVersion, false, organizationId);

				if (result != null)
				{
					if ((int?)result.OpenIssues != null)
					{
						// Example: a response with OpenIssues 4 sets the badge text to "4"; a null
						// result or null count falls through to zero.
						OpenIssues = (int)result.OpenIssues;
						return;
					}
				}
					
				OpenIssues = 0;
			}
			catch (SessionExpireException exc)
			{
				// Session expiry is passed up to the caller instead of being handled here.
				throw exc;
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		/// <summary>
		/// Raises the badge properties without changing the value, for when State.OpenIssues was
		/// changed outside this view model.
		/// </summary>
		void UpdateOpenIssuesCounter()
		{
			RaisePropertyChanged(() => OpenIssuesText);
			RaisePropertyChanged(() => OpenIssuesInfoVisible);
		}

		void OnFlyoutVisibleChange(FlyoutVisibleMessage message)
		{
			FlyoutVisible = message.Visible;
		}

		private void OnMenuSelected(CellMenu menu)
		{
			// Entries without an Action do nothing when tapped.
			if (menu.Action != null)
			{
				menu.Action();
			}
		}

		async void OnBarCode()
		{
			var organization = await organizationRepository.GetOrganization();
			// Organizations with the premium scanner open a dedicated view with cleared
			// categories; the rest use a one-shot camera scan.
			if (organization != null && organization.PremiumScanner)
			{
				State.PremiumScannerCategories = null;

				ShowViewModel<PremiumScannerViewModel>();
			}
			else
			{
				var result = await scanner.ScanZXing(null);
				var code = result?.ResultText;
				// A cancelled or empty scan publishes nothing; otherwise the full result goes into
				// State and the code is broadcast to subscribers.
				if (!string.IsNullOrEmpty(code))
				{
					State.AdvancedScannerResult = result;
					Messenger.Publish(new ScannerCodeSearchMessage(this, code));
				}
			}
		}

		void OnShowTermAndConditions()
		{
			WebBrowser.ShowWebPage("https://privacy.example/#!/privacy-policy");
		}

		void OnLogout()
		{
			// Logout runs only from the confirm callback of the alert.
			Notificator.ShowAlert(Translate.GetText("LogoutMessage"), Translate.GetText("Cancel"), Translate.GetText("Logout"), null, () => Logout());
		}

		async Task InitializeMenuItems()
		{
			// Fallback used whenever the stored menu configuration is absent, unreadable or
			// throws.
			var defaultMenuItems = new List<MenuItem>()
			{
				MenuItem.Procedure,
				MenuItem.FullPlan,
				MenuItem.TempSensors,
				MenuItem.Scanner,
				MenuItem.RotationSchedule,
				MenuItem.PurchacheOrder,
				MenuItem.DispacheAdvice,
				MenuItem.Contacts
			};

			try
			{
				var menuItems = await dataRepository.GetMenuItems();
				if (menuItems != null)
				{
					var value = menuItems.GetValue<MenuItemsValue>();
					if (value != null)
					{
						// An empty stored list is accepted as is, unlike InitializeTabs, which
						// falls back to defaults on an empty list.
						if (value.MenuItems != null)
						{
							EnabledMenuItems = value.MenuItems;
						}
						else
						{
							EnabledMenuItems = defaultMenuItems;
						}

					}
					else
					{
						EnabledMenuItems = defaultMenuItems;
					}
				}
				else
				{
					EnabledMenuItems = defaultMenuItems;
				}
			}
			catch (Exception e)
			{
				EnabledMenuItems = defaultMenuItems;

				ExceptionHandler(e);
			}
		}

		async void InitializeTabs()
		{
			var defaultTabs = new List<Tabs>()
			{
				Tabs.Procedure,
				Tabs.HighlightedEvents,
				Tabs.TemperatureSensors,
				Tabs.Chat,
				Tabs.Menu
			};

			try
			{
				var tabs = await dataRepository.GetTabs();
				if (tabs != null)
				{
					var value = tabs.GetValue<TabsValue>();
					if (value != null)
					{
						// An empty tab list is treated like no list, so the tab bar is never left
						// empty.
						if (value.Tabs != null && value.Tabs.Any())
						{
							EnabledTabs = value.Tabs;

						}
						else
						{
							EnabledTabs = defaultTabs;
						}
					}
					else
					{
						EnabledTabs = defaultTabs;
					}
				}
				else
				{
					EnabledTabs = defaultTabs;
				}
			}
			catch (Exception e)
			{
				EnabledTabs = defaultTabs;

				ExceptionHandler(e);
			}
		}

		void CheckHighlightedEvents()
		{
			try
			{
				// Any pending highlighted events switch the tab bar to their tab.
				if (State.HighlightedEvents != null)
				{
					SelectedTab = Tabs.HighlightedEvents;
				}
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		/// <summary>
		/// Builds the flyout in a fixed order: Settings, Terms and Logout are always present,
		/// Inventory depends on organization.InventoryManagement, and the other entries depend on
		/// EnabledMenuItems, where null enables all of them.
		/// </summary>
		async void InitalizeMenu()
		{
			var organization = await organizationRepository.GetOrganization();

			// Awaited so EnabledMenuItems is set before the checks below read it.
			await InitializeMenuItems();

			List<CellMenu> menu = new List<CellMenu>();

			menu.Add(new CellMenu(Translate.GetText("Settings"), "icon_settings", () =>
			{
				ShowViewModel<SettingsViewModel>();
			}));

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.Procedure))
			{
				menu.Add(new CellMenu(Translate.GetText("Procedures"), "icon_procedures", () =>
				{
					ShowViewModel<ReportTypeSelectionViewModel>();
				}));
			}

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.FullPlan))
			{
				menu.Add(new CellMenu(Translate.GetText("FullPlan"), "icon_plan_grey", () =>
				{
					ShowViewModel<FullPlanViewModel>();
				}));
			}

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.TempSensors))
			{
				menu.Add(new CellMenu(Translate.GetText("Sensors"), "icon_temp_sensor", () =>
				{
					ShowViewModel<TemperatureSensorsViewModel>();
				}));
			}

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.Scanner))
			{
				menu.Add(new CellMenu(Translate.GetText("BarcodeScanner"), "btn_barcode_grey", OnBarCode));
			}

			menu.Add(new CellMenu(Translate.GetText("TermsConditions"), "icon_terms_and_conditions", OnShowTermAndConditions));

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.PurchacheOrder))
			{
				menu.Add(new CellMenu(Translate.GetText("PurchaseOrders"), "icon_purchase_order", () =>
				{
					// Purchase orders, despatch advice and inventory first publish
					// UnregisterScannerCodeSearchMessage, then navigate.
					Messenger.Publish(new UnregisterScannerCodeSearchMessage(this));

					ShowViewModel<PurchaseOrdersViewModel>(new PurchaseOrdersViewModelParameter(PurchaseOrderOperationType.Full));
				}));
			}

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.DispacheAdvice))
			{
				menu.Add(new CellMenu(Translate.GetText("DespatchAdvice"), "distribution_order", () =>
				{
					Messenger.Publish(new UnregisterScannerCodeSearchMessage(this));

					ShowViewModel<DespatchAdviceViewModel>(new PurchaseOrdersViewModelParameter(PurchaseOrderOperationType.Full));
				}));
			}

			if (organization != null)
			{
				if (organization.InventoryManagement) 
				{
					menu.Add(new CellMenu(Translate.GetText("Inventory"), "inventory_icon_app", () =>
					{
						Messenger.Publish(new UnregisterScannerCodeSearchMessage(this));

						ShowViewModel<AuditViewModel>();
					}));
				}
			}

			if (EnabledMenuItems == null || EnabledMenuItems.Contains(MenuItem.Contacts))
			{
				menu.Add(new CellMenu(Translate.GetText("Contacts"), "icon_contacts", () =>
				{
					ShowViewModel<ContactsViewModel>();
				}));
			}

			menu.Add(new CellMenu(Translate.GetText("Logout"), "logout", OnLogout));

			// Assigned once at the end so the view receives a single change for the whole menu.
			Menu = menu;
		}

		async Task RefreshUserInfo()
		{
			try
			{
				// Runs only when no UserId is stored; user info is fetched with the access token
				// if present, otherwise with the stored username.
				if (string.IsNullOrEmpty(settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString())))
				{
					LoggerInstance.Warning("MainViewModel.RefreshUserInfo()");
					QuaneTo.Core.Utils.Logger.Instance.SendLog("MainViewModel.RefreshUserInfo()", null, LogType.Warning);

					var appVersion = GetAppVersion();
					var username = settingsRepository.GetSettingsValue(SettingsKeys.Username.ToString());

					if (!string.IsNullOrEmpty(userRepository.GetAccessToken()))
					{
						await userRepository.GetUserInfo(appVersion);
					}
					else if (!string.IsNullOrEmpty(username))
					{
						await userRepository.GetUserInfo(appVersion, username);
					}
					else
					{
						LoggerInstance.Error("MainViewModel.RefreshUserInfo() Missing User");
						QuaneTo.Core.Utils.Logger.Instance.SendLog("MainViewModel.RefreshUserInfo() Missing User");

						// Caught by this method's own catch below and passed to ExceptionHandler.
						throw new SessionExpireException(new Exception("Could not refresh user info."));
					}

					var organization = await organizationRepository.GetOrganization();
					if (organization != null)
					{
						// With a known organization, a sync is started and awaited right after the
						// user info is restored.
						await RunInAsync(() => OnSync());
					}
				}
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		void InitializeFlyoutData()
		{
			try
			{
				UserName = userRepository.GetUserName();

				var lastSynchronization = userRepository.GetLastSynchronization();
				if (string.IsNullOrEmpty(lastSynchronization))
				{
					LastSynchronization = Translate.GetText("LastSynchronization", "non");
				}
				else
				{
					LastSynchronization = Translate.GetText("LastSynchronization", lastSynchronization);
				}

				toSync = transactionRepository.GetTransactionCount(false);
				SyncInfoVisible = toSync > 0;
				// Example: 150 pending gives "99+" and shows the indicator; 0 gives "0" and hides
				// it.
				SyncNumber = toSync > 99 ? "99+" : toSync.ToString();

				SyncInformation = Translate.GetText("SyncInformation", toSync);
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}

		void CheckIfDeviceIsRooted()
		{
			try
			{
				// On a rooted device an alert is shown with CloseApp as its final callback.
				if (deviceInfo.IsDeviceRooted)
				{
					Notificator.ShowAlert(Translate.GetText("Warning"), Translate.GetText("RootedDevice"), Translate.GetText("No"), Translate.GetText("Yes"), null, CloseApp);
				}
			}
			catch (Exception e)
			{
				ExceptionHandler(e);
			}
		}
	}
}
