/*
 * Shows the list of locations or processes beneath a chosen parent, each holding inner objects,
 * and routes the user from it to question, object, scanner and issue-history screens. Init stores
 * the navigation ids. OnResume subscribes messenger handlers and runs LoadData, which picks one of
 * three loaders from the DisplayMode setting and isMainProcess, marks required checklists, narrows
 * the list by any grouped events in State and applies the search text. Each loader uses a scanned
 * barcode once: a single matching object opens its screen directly, no match triggers an online
 * GTIN trade-item lookup, and several matches cut the list to those matches. The shared State
 * object carries the types list, scan result, trade-item elements and grouped events between this
 * and other screens, while OnSuspend and OnDestroy drop the subscriptions made on resume and
 * create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using Plugin.BLE.Abstractions.Contracts;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    public class FurtherViewModel : ProjectBaseViewModel
    {
        #region Fields

        IScanner scanner;
        IBarcodeRepository barcodeRepository;
        IChecklistRepository checklistRepository;
        /// <summary>
        /// Full list built by the last load and changed in place by the loaders and
        /// SetGroupedEvents; Content, the bound list, is either this list or a filtered subset made
        /// from it by Search or LoadData.
        /// </summary>
        List<CellContent> allControls;
        /// <summary>
        /// id and parentId are passed to the repository loaders and required-settings lookups; an
        /// id of 0 makes both CalculateMarkedRequiredChecklist methods do nothing.
        /// </summary>
        long id;
        long parentId;
        /// <summary>
        /// Handed on to question and object screens opened from a selection, and used as the
        /// control filter for required settings in process mode.
        /// </summary>
        long parentControlId;
        /// <summary>
        /// Outside process display mode, chooses between loading all controls for the location and
        /// loading a single control.
        /// </summary>
        bool isMainProcess;
        /// <summary>
        /// Starts empty so the Contains filter in LoadData keeps every cell before the user types,
        /// since an empty string is contained in any string.
        /// </summary>
        string searchText = string.Empty;
        /// <summary>
        /// Barcode that narrows the next load; set by Init, OnBarCode or from State in OnResume,
        /// and cleared by each loader once applied and by OnBack.
        /// </summary>
        string qrBarcode;
        /// <summary>
        /// Local copy of State.TypesList taken on resume; it is written back to State before
        /// screens are opened from here. A null or empty list makes ValidateTypesList throw.
        /// </summary>
        List<string> typesList;
        /// <summary>
        /// Number of pending transactions; drives the sync badge and decides whether OnSync sends
        /// data before fetching.
        /// </summary>
        int toSync = 0;
        /// <summary>
        /// Read once in the constructor and sent with every trade-item lookup.
        /// </summary>
        string appVersion;
        /// <summary>
        /// Parsed from settings just before each use; also written into LoadData's error log, where
        /// it is still 0 if no parse has happened yet.
        /// </summary>
        int organisationId;
        /// <summary>
        /// Mode cached by the last LoadData; SetGroupedEvents reads the setting again into its own
        /// local of the same name.
        /// </summary>
        DisplayMode displayMode;

        /// <summary>
        /// Static tokens are shared by every instance of this view model. Each subscribe first
        /// unsubscribes the previous token, so a newer instance takes over the handler; strong
        /// references keep the handlers alive until they are unsubscribed.
        /// </summary>
        static MvxSubscriptionToken selectedCellContentMessageToken;
        static MvxSubscriptionToken refreshDataMessageToken;
        static MvxSubscriptionToken syncMessageToken;
        static MvxSubscriptionToken showIssueHistoryMessageToken;

        #endregion

        #region ViewModelProps

        /// <summary>
        /// Reads the shared State.TypesList rather than the local copy, and is true when it holds
        /// the Deviation question type name; passed to new cells when they are built.
        /// </summary>
        bool IsDeviation
        {
            get
            {
                if (State.TypesList != null)
                {
                    return State.TypesList.Any(x => x == QuestionType.Deviation.ToString());
                }

                return false;
            }
        }

        List<CellContent> content;
        /// <summary>
        /// Bound list shown by the view; SetProperty raises the change notification.
        /// </summary>
        public List<CellContent> Content
        {
            get => content;
            set => SetProperty(ref content, value);
        }

        /// <summary>
        /// Progress popup shown around the data fetch in OnSync; its visibility is switched through
        /// RunOnMainThread.
        /// </summary>
        public ProgressPopupModel ProgressModel
        {
            get;
            set;
        }

        public string SearchText
        {
            get => searchText;
            // Every assignment reruns Search, even when SetProperty sees no change, so Content is
            // rebuilt from allControls each time.
            set
            {
                SetProperty(ref searchText, value);
                Search();
            }
        }

        MvxCommand scannerCommand;
        public MvxCommand ScannerCommand
        {
            // Commands are created on first access and then reused, so bindings get the same
            // instance on every read.
            get
            {
                if (scannerCommand == null)
                {
                    scannerCommand = new MvxCommand(OnBarCode);
                }

                return scannerCommand;
            }
        }

        MvxCommand syncCommand;
        public MvxCommand SyncCommand
        {
            get
            {
                if (syncCommand == null)
                {
                    // Wrapped in a lambda so OnSync runs with onResume false, the user-triggered
                    // path that may also fetch fresh data.
                    syncCommand = new MvxCommand(() => OnSync());
                }

                return syncCommand;
            }
        }

        MvxCommand<CellContent> selectionCommand;
        public MvxCommand<CellContent> SelectionCommand
        {
            get
            {
                if (selectionCommand == null)
                {
                    selectionCommand = new MvxCommand<CellContent>(OnSelection);
                }

                return selectionCommand;
            }
        }

        /// <summary>
        /// Sends pending transactions and, for a user request with nothing left to send, fetches
        /// fresh data. It is async void, so failures are handled here through ExceptionHandler and
        /// callers cannot await it. Example: onResume false and toSync 3: the transactions are sent
        /// and the count reread; if it is now 0 and no refresh is running, the fetch runs as well.
        /// With onResume true only the sending step can run.
        /// </summary>
        async void OnSync(bool onResume = false)
        {
            try
            {
                // A running animation means a sync is still in progress, so a second one is not
                // started.
                if (IsAnimating)
                {
                    return;
                }

                if (toSync > 0)
                {
                    await OnSychronization();

                    // The count is reread after sending because it decides whether the fetch below
                    // runs; anything left unsent blocks the fetch.
                    ITransactionRepository transactionRepository = Mvx.Resolve<ITransactionRepository>();
                    toSync = transactionRepository.GetTransactionCount(false);
                    SyncInfoVisible = toSync > 0;
                    // Badge text is capped at two characters: 4 gives "4", 12 gives "9+".
                    SyncNumber = toSync > 9 ? "9+" : toSync.ToString();
                }

                // A data refresh already in progress also stops the fetch.
                if (State.IsRefreshDataInProgress)
                {
                    return;
                }

                // The fetch runs only for a user-started sync and only when nothing is left to
                // send.
                if (!onResume && toSync == 0)
                {
                    RunOnMainThread(() => ProgressModel.IsShown = true);

                    await TryFetchData(false, false, true);

                    RunOnMainThread(() => ProgressModel.IsShown = false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Organisations with the premium scanner get the dedicated scanner screen, with its
        /// categories reset; others scan in place. A non-empty scan becomes the barcode for the
        /// next LoadData and is kept in State for the GTIN alerts and OnAddIssue, while a null or
        /// empty result leaves both untouched.
        /// </summary>
        async void OnBarCode()
        {
            if ((await organizationRepository.GetOrganization()).PremiumScanner)
            {
                State.PremiumScannerCategories = null;
                ShowViewModel<PremiumScannerViewModel>();
            }
            else
            {
                AdvancedScannerResult result = await scanner.ScanZXing(null);
                string resultText = result?.ResultText;
                if (!string.IsNullOrEmpty(resultText))
                {
                    qrBarcode = resultText;
                    State.AdvancedScannerResult = result;
                }
            }
        }

        /// <summary>
        /// Handles taps from SelectionCommand and from SelectedCellContentMessage. Only object
        /// cells with an item react, so location and process cells are ignored here. Blocked cells,
        /// which SetGroupedEvents sets when all their grouped events are done, are not opened.
        /// </summary>
        void OnSelection(CellContent item)
        {
            if (item is CellObject cellObject && cellObject.Item != null)
            {
                if (cellObject.Blocked)
                {
                    return;
                }

                if (cellObject.Item.QuestionCount == 1)
                {
                    // With grouped events selected, the event for this object becomes
                    // State.SelectedEvent; FirstOrDefault leaves it null when no event matches.
                    if (State.SelectedGroupedEventItems != null && State.SelectedGroupedEventItems.Any())
                    {
                        State.SelectedEvent = State.SelectedGroupedEventItems.FirstOrDefault(x => x.objectID == cellObject.Item.ObjectID);
                    }

                    // A single question skips the object screen and opens the question directly.
                    ShowQuestionScreen(cellObject.Item.OneQuestion.QuestionType, cellObject.Item.OneQuestion.QuestionsID, cellObject.Item.OneQuestion.ControlId, cellObject.Item.OneQuestion.LocalizationId, cellObject.Item.OneQuestion.ObjectId, parentControlId, true, false);
                }
                else
                {
                    // Several questions open the object screen with the object's own location and
                    // control ids and this screen's parentControlId.
                    GalnolioShowViewModel<ObjectViewModel>(
                            new
                            {
                                objectId = cellObject.Item.ObjectID.Value,
                                locationId = cellObject.Item.LocationId,
                                controlId = cellObject.Item.ControlId,
                                parentControlId = parentControlId
                            }
                        );
                }

                // Puts this screen's types list back into State after a selection.
                State.TypesList = typesList;
            }
        }
        #endregion

        /// <summary>
        /// Dependencies come from the IoC container. The progress popup text is translated once,
        /// and the app version is cached for trade-item lookups.
        /// </summary>
        public FurtherViewModel(

            ISettingsRepository settingsRepository,
            IDataRepository dataRepository,
            IScanner scanner,
            IBarcodeRepository barcodeRepository,
            IOrganizationRepository organizationRepository,
            IChecklistRepository checklistRepository) : base(true)
        {
            this.settingsRepository = settingsRepository;
            this.dataRepository = dataRepository;
            this.scanner = scanner;
            this.barcodeRepository = barcodeRepository;
            this.organizationRepository = organizationRepository;
            this.checklistRepository = checklistRepository;

            ProgressModel = new ProgressPopupModel(false);
            ProgressModel.Information = Translate.GetText("ProgressInformation");

            appVersion = GetAppVersion();
        }

        /// <summary>
        /// Called by MvvmCross with the navigation parameters. It only stores them, and loading
        /// waits for OnResume; qrBarcode is set when the caller passes a scanned code.
        /// </summary>
        public void Init(long id, long parentId, bool isMainProcess, long parentControlId, string qrBarcode = null)
        {
            this.id = id;
            this.parentId = parentId;
            this.isMainProcess = isMainProcess;
            this.parentControlId = parentControlId;
            this.qrBarcode = qrBarcode;
        }

        #region OverridedFuncs

        /// <summary>
        /// Runs each time the view becomes visible. It restores typesList from State, re-subscribes
        /// the handlers that OnSuspend removed, hides the flyout, picks up a pending scan and
        /// starts LoadData.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            typesList = State.TypesList;

            // While a sync is still running, the sync animation is shown, and a SyncMessage
            // subscription stops it and refreshes the badge once a message reports the sync
            // finished. The !IsAnimating check stops a second resume from subscribing again.
            if (!IsAnimating && State.IsSyncInProgress)
            {
                IsAnimating = State.IsSyncInProgress;

                // HasSubscriptionsFor reports whether any SyncMessage subscriber exists, not this
                // token in particular; the old token is unsubscribed before being replaced so its
                // handler does not stay alive.
                if (syncMessageToken != null && Messenger.HasSubscriptionsFor<SyncMessage>())
                {
                    Messenger.Unsubscribe<SyncMessage>(syncMessageToken);
                }
                
                syncMessageToken = Messenger.Subscribe<SyncMessage>((message) =>
                {
                    if (!message.IsSyncInProgress)
                    {
                        IsAnimating = false;
                        SyncInfoUpdate(true);
                    }
                }, MvxReference.Strong);
            }

            if (selectedCellContentMessageToken != null && Messenger.HasSubscriptionsFor<SelectedCellContentMessage>())
            {
                Messenger.Unsubscribe<SelectedCellContentMessage>(selectedCellContentMessageToken);
            }
            // Cell views publish SelectedCellContentMessage. The sender is cast with as, so a
            // sender that is not a CellContent reaches OnSelection as null and is ignored there.
            selectedCellContentMessageToken = Messenger.Subscribe<SelectedCellContentMessage>((message) => OnSelection(message.Sender as CellContent), MvxReference.Strong);

            if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }
            // Other screens can request a reload by publishing RefreshDataMessage.
            refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>((message) =>
            {
                RunInAsync(LoadData);
            }, MvxReference.Strong);

            Messenger.Publish(new FlyoutVisibleMessage(this, false));

            // A barcode passed to Init takes precedence; otherwise the last scan stored in State
            // is used.
            if (qrBarcode == null)
            {
                qrBarcode = State.AdvancedScannerResult?.ResultText;
            }

            // LoadData is async void, so OnResume does not wait for the load to complete.
            RunInAsync(LoadData);
        }

        /// <summary>
        /// Removes the three subscriptions made in OnResume and clears their tokens; the
        /// issue-history subscription from OnCreate stays until OnDestroy.
        /// </summary>
        public override void OnSuspend()
        {
            base.OnSuspend();

            if (syncMessageToken != null && Messenger.HasSubscriptionsFor<SyncMessage>())
            {
                Messenger.Unsubscribe<SyncMessage>(syncMessageToken);
                syncMessageToken = null;
            }

            if (selectedCellContentMessageToken != null && Messenger.HasSubscriptionsFor<SelectedCellContentMessage>())
            {
                Messenger.Unsubscribe<SelectedCellContentMessage>(selectedCellContentMessageToken);
                selectedCellContentMessageToken = null;
            }

            if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
                refreshDataMessageToken = null;
            }
        }

        /// <summary>
        /// The issue-history handler is subscribed once per creation and survives suspend, which is
        /// why ShowIssueHistory checks IsTopViewModel.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            if (showIssueHistoryMessageToken != null && Messenger.HasSubscriptionsFor<ShowIssueHistoryMessage>())
            {
                Messenger.Unsubscribe<ShowIssueHistoryMessage>(showIssueHistoryMessageToken);
                showIssueHistoryMessageToken = null;
            }
            showIssueHistoryMessageToken = Messenger.Subscribe<ShowIssueHistoryMessage>((message) => ShowIssueHistory(message), MvxReference.Strong);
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
        #endregion

        /// <summary>
        /// Resets qrBarcode and calls State.ClearEvents before the base navigation. LoadData's
        /// GoBackOnMainView path calls base.OnBack directly and skips both steps.
        /// </summary>
        protected override void OnBack()
        {
            qrBarcode = null;
            State.ClearEvents();
            base.OnBack();
        }

        /// <summary>
        /// Reads the pending transaction count and updates the badge with the same 9+ cap as
        /// OnSync; called after each load and when a sync finishes.
        /// </summary>
        void SyncInfoUpdate(bool onResume = false)
        {
            ITransactionRepository transactionRepository = Mvx.Resolve<ITransactionRepository>();
            toSync = transactionRepository.GetTransactionCount(false);
            SyncInfoVisible = toSync > 0;
            SyncNumber = toSync > 9 ? "9+" : toSync.ToString();
        }

        /// <summary>
        /// The main load pipeline. It normalises the barcode, picks a loader from the DisplayMode
        /// setting, narrows by grouped events, leaves the screen when nothing usable remains,
        /// applies the search filter, handles the GoBackOnMainView request, and then refreshes the
        /// sync badge and sends pending items. As async void, its errors are caught below, logged
        /// with the ids and passed to ExceptionHandler.
        /// </summary>
        async void LoadData()
        {
            try
            {
                // A barcode without '(' is a plain code, so trade-item elements left from an
                // earlier issue are cleared and no dimension filter is sent.
                if (!string.IsNullOrEmpty(qrBarcode) && !qrBarcode.Contains(@"("))
                {
                    State.TradeItemElements = null;
                }
                else if (!string.IsNullOrEmpty(qrBarcode))
                {
                    string gtin = qrBarcode?.WithoutGTINAI();
                    if (gtin.IsGTIN())
                    {
                        qrBarcode = gtin;
                    }
                    else if (State.TradeItemElements != null)
                    {
                        if (State.TradeItemElements.Any(x => x.Key == "GTIN"))
                        {
                            qrBarcode = State.TradeItemElements["GTIN"];
                        }
                    }
                }
                string setting = settingsRepository.GetSettingsValue(SettingsKeys.DisplayMode.ToString());
                // An empty setting means mode 0; a non-numeric value throws and ends up in the
                // catch below.
                displayMode = (DisplayMode)(string.IsNullOrEmpty(setting) ? 0 : Int32.Parse(setting));
                // Process mode lists locations. The other modes list processes: all controls of
                // the location when isMainProcess is set, otherwise the single control.
                if (displayMode == DisplayMode.Process)
                {
                    await LoadByProcess();
                }
                else
                {
                    if (isMainProcess)
                    {
                        await LoadControlsByLocation();
                    }
                    else
                    {
                        await LoadControlByLocation();
                    }
                }
                // Runs after the loader so it can drop cells and block completed ones before the
                // emptiness check.
                SetGroupedEvents();
                // All returns true for an empty list, so a load that yields no cells also leaves
                // the screen, as does one where every cell is blocked by completed grouped events.
                if (allControls.All(x => x.Blocked))
                {
                    OnBack();
                    return;
                }
                // Only top-level names are matched here, unlike Search, which also keeps cells
                // whose inner objects match.
                Content = allControls.Where(x => x.Name.ToLower().Contains(searchText.ToLower())).ToList();
                // GoBackOnMainView is a one-shot flag, cleared first. The screen is then skipped
                // when either every object in every cell is marked required or none is; a cell
                // with no objects satisfies both.
                if (State.GoBackOnMainView)
                {
                    State.GoBackOnMainView = false;
                    if (Content != null)
                    {
                        if (Content.All(x => x.InnerObjects.All(y => y.MarkedChecklistRequired)) || Content.All(x => x.InnerObjects.All(y => !y.MarkedChecklistRequired)))
                        {
                            base.OnBack();
                            return;
                        }
                    }
                }
                // When items are still pending and no sync animation runs, a sync starts with
                // onResume true, which sends them but fetches nothing.
                SyncInfoUpdate(true);
                if (toSync > 0 && !IsAnimating)
                {
                    await RunInAsync(() => OnSync(true));
                }
            }
            catch (Exception ex)
            {
                // The progress view may still be up from a GTIN lookup that threw.
                if (ProgressView.IsShown)
                {
                    ProgressView.Hide();
                }

                // The log lines carry the organisation and navigation ids to locate the failing
                // screen.
                LoggerInstance.Error($"Error in FurtherViewModel.LoadData(), Organisation={organisationId}, ParentId={parentId}, Id={id}");
                Logger.Instance.SendLog($"Error in FurtherViewModel.LoadData(), Organisation={organisationId}, ParentId={parentId}, Id={id}", null, LogType.Error);

                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// With grouped events selected in State, keeps only the locations (process mode) or
        /// processes and the objects those events refer to, and marks progress. Events with
        /// IsNotSubmited false count as done. For one object, 3 events of which 2 are done shows "2
        /// / 3", while 3 of 3 gives it the completed colour and blocks it. Errors are logged and
        /// not rethrown, so LoadData carries on with whatever was already changed.
        /// </summary>
        void SetGroupedEvents()
        {
            try
            {
                if (State.SelectedGroupedEventItems != null && State.SelectedGroupedEventItems.Any())
                {
                    List<EventItem> localEvents = State.SelectedGroupedEventItems.Where(x => !x.IsNotSubmited).ToList();
                    List<long> objectsIDs = State.SelectedGroupedEventItems.Select(x => x.objectID).Distinct().ToList();

                    string setting = settingsRepository.GetSettingsValue(SettingsKeys.DisplayMode.ToString());
                    // Reads the setting afresh into a local that hides the field of the same name.
                    DisplayMode displayMode = (DisplayMode)(string.IsNullOrEmpty(setting) ? 0 : Int32.Parse(setting));

                    if (displayMode == DisplayMode.Process)
                    {
                        List<long> locationsIDs = State.SelectedGroupedEventItems.Select(x => x.locationID).Distinct().ToList();
                        allControls.RemoveAll(x => x is CellLocation cellLocation && !locationsIDs.Contains(cellLocation.LocationItem.LocationID.Value));
                    }
                    else
                    {
                        // A process is identified by the event's sub-control id when present,
                        // otherwise by its control id, and compared with the cell's control id.
                        List<long> processIDs = State.SelectedGroupedEventItems.Select(x => (long)(x.Item.SubControlID ?? x.Item.ControlID.Value)).Distinct().ToList();
                        allControls.RemoveAll(x => x is CellProcess cellProcess && !processIDs.Contains(cellProcess.ControlItem.ControlId));
                    }

                    foreach (CellContent control in allControls)
                    {
                        // Inner cells that are not CellObject are kept; objects not referred to by
                        // any event are removed.
                        control.InnerObjects.RemoveAll(x =>
                        {
                            if (x is CellObject cellObjectTemp)
                            {
                                return !objectsIDs.Contains(cellObjectTemp.Item.ObjectID.Value);
                            }
                            return false;
                        });

                        // Without any done events, no colours, counters or blocks are set.
                        if (localEvents != null && localEvents.Any())
                        {
                            int all = 0;
                            foreach (CellContent cell in control.InnerObjects)
                            {
                                // Inner cells are cast directly to CellObject here; any other cell
                                // type throws and is logged by the catch below.
                                CellObject cellObject = (CellObject)cell;
                                List<EventItem> neededEvents = State.SelectedGroupedEventItems.Where(x => x.Item.ObjectID == cellObject.Item.ObjectID).ToList();
                                List<EventItem> localEventsEvents = localEvents.Where(x => x.Item.ObjectID == cellObject.Item.ObjectID).ToList();
                                if (localEventsEvents.Count == neededEvents.Count)
                                {
                                    // Completed colour given as red, green, blue and a fully
                                    // opaque alpha of 255.
                                    cellObject.CompletedColor = new MvxColor(57, 181, 74, 255);
                                    cellObject.Blocked = true;
                                    all++;
                                }
                                if (localEventsEvents.Count > 0)
                                {
                                    cellObject.Completed = $"{localEventsEvents.Count} / {neededEvents.Count}";
                                }
                            }
                            // A cell whose objects were all removed above compares 0 with 0 and is
                            // blocked as complete.
                            if (all == control.InnerObjects.Count)
                            {
                                control.CompletedColor = new MvxColor(57, 181, 74, 255);
                                control.Blocked = true;
                            }
                            // The cell counter appears once at least one object is complete, for
                            // example 1 done of 4 gives "1 / 4".
                            if (all > 0)
                            {
                                control.Completed = $"{all} / {control.InnerObjects.Count}";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// In process mode, restricts locations to those that require a full checklist and have
        /// marked required checklists, and flags objects and locations to match. Example: locations
        /// A, B and C, with settings requiring A and B; A has marked checklists and B none, so B
        /// joins C in toRemove and only A stays. If neither A nor B had any, anyRequired stays
        /// false and all three remain.
        /// </summary>
        async Task CalculateMarkedRequiredChecklistByProcess()
        {
            try
            {
                if (id != 0)
                {
                    // Process mode builds CellLocation cells only, which this cast relies on.
                    List<CellLocation> locations = allControls.Cast<CellLocation>().ToList();
                    // A missing or non-numeric organisation setting throws and goes to
                    // ExceptionHandler, leaving the list as it is at that point.
                    organisationId = Int32.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
                    // Settings are looked up by organisation and parentControlId with a null
                    // location argument, and only those demanding a fully done checklist are kept.
                    List<RequiredProcessSettings> requiredProcessSettingsValues = await requiredProcessSettingsRepository.GetRequiredProcessSettings(organisationId, null, parentControlId);
                    requiredProcessSettingsValues = requiredProcessSettingsValues.Where(x => x.FullChecklistDoneRequired).ToList();

                    List<long> requiredLocationsId = requiredProcessSettingsValues.Select(x => x.LocationId).ToList();
                    List<CellLocation> toRemove = locations.Where(x => !requiredLocationsId.Contains(x.LocationItem.LocationID.Value)).ToList();
                    locations = locations.Where(x => requiredLocationsId.Contains(x.LocationItem.LocationID.Value)).ToList();

                    bool anyRequired = false;

                    foreach (CellLocation location in locations)
                    {
                        // Every location named in the kept settings is flagged as needing a
                        // checklist, even if it is removed later.
                        location.IsChecklistRequired = true;
                        List<Checklist> marked = checklistRepository.MarkedRequiredChecklists(location.LocationItem.LocationID.Value, parentControlId);
                        if (marked != null && marked.Any())
                        {

                            anyRequired = true;

                            // Only checklists that match the location's control, location and
                            // parent control ids are applied to its objects.
                            List<Checklist> requiredChecklists = marked.Where(x => (x.ControlId == location.LocationItem.ControlId && x.LocationId == location.LocationItem.LocationID.Value && x.ParentControlId == location.LocationItem.ParentControlId)).ToList();

                            if (requiredChecklists != null && requiredChecklists.Any())
                            {
                                List<CellObject> cellObjects = location.InnerObjects.Cast<CellObject>().ToList();
                                foreach (Checklist c in requiredChecklists)
                                {
                                    CellObject co = cellObjects.FirstOrDefault(x => x.Item != null && (x.Item.ObjectID == c.ObjectId));
                                    if (co != null)
                                    {
                                        co.MarkedChecklistRequired = true;
                                    }
                                }

                                // A location is marked when all its objects are marked; with no
                                // objects the counts are 0 and 0, so it is marked too.
                                if (cellObjects.Count == 1 && cellObjects[0].MarkedChecklistRequired ||
                                    cellObjects.Count == cellObjects.Where(x => x.MarkedChecklistRequired).Count())
                                {
                                    location.MarkedChecklistRequired = true;
                                }
                            }
                        }
                        else
                        {
                            toRemove.Add(location);
                        }
                    }

                    // Cells are removed only when at least one required location had marked
                    // checklists, so with none marked anywhere the list is left whole.
                    if (anyRequired)
                    {
                        foreach (CellLocation locationToRemove in toRemove)
                        {
                            // Matched by location id; one cell is removed per entry.
                            CellContent cellContentToRemove = allControls.FirstOrDefault(x => (x as CellLocation).LocationItem.LocationID.Value == locationToRemove.LocationItem.LocationID.Value);
                            if (cellContentToRemove != null)
                            {
                                allControls.Remove(cellContentToRemove);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// In location mode, flags objects and processes that match marked required checklists,
        /// using the settings for parentId and id. Unlike the process variant, it removes no cells.
        /// Nothing happens when id is 0 or when no settings or marked checklists exist.
        /// </summary>
        async Task CalculateMarkedRequiredChecklistByLocation()
        {
            try
            {
                if (id != 0)
                {
                    organisationId = Int32.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
                    List<RequiredProcessSettings> required = await requiredProcessSettingsRepository.GetRequiredProcessSettings(organisationId, parentId, id);
                    if (required != null && required.Any())
                    {
                        List<Checklist> marked = checklistRepository.MarkedRequiredChecklists(parentId, id);
                        if (marked != null && marked.Any())
                        {
                            foreach (CellContent cell in allControls)
                            {
                                if (cell is CellProcess cellProcess)
                                {
                                    // The location id comes from the first required setting for
                                    // every process, while control and parent control ids must
                                    // match the process itself.
                                    List<Checklist> requiredChecklists = marked.Where(x => x.ControlId == cellProcess.ControlItem.ControlId && x.LocationId == required.FirstOrDefault().LocationId && x.ParentControlId == cellProcess.ControlItem.ParentControlId).ToList();

                                    if (requiredChecklists != null && requiredChecklists.Any())
                                    {
                                        List<CellObject> cellObjects = cellProcess.InnerObjects.Cast<CellObject>().ToList();
                                        foreach (Checklist c in requiredChecklists)
                                        {
                                            CellObject co = cellObjects.FirstOrDefault(x => x.Item.ObjectID == c.ObjectId);
                                            if (co != null)
                                            {
                                                co.MarkedChecklistRequired = true;
                                            }
                                        }

                                        // A process is marked when every object is marked,
                                        // including the case of no objects, where 0 equals 0.
                                        if (cellObjects.Count == 1 && cellObjects[0].MarkedChecklistRequired ||
                                            cellObjects.Count == cellObjects.Where(x => x.MarkedChecklistRequired).Count())
                                        {
                                            cellProcess.MarkedChecklistRequired = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Process-mode loader: fetches locations for id, builds CellLocation cells, marks required
        /// checklists and then applies a pending barcode. Barcode filtering keeps an object when
        /// the object itself or any of its questions carries the barcode, and drops locations left
        /// with no objects.
        /// </summary>
        async Task LoadByProcess()
        {
            ValidateTypesList();

            // The trade-item element keys from an added issue are passed as a dimension filter;
            // without trade-item elements the filter is null.
            List<string> dimList = State.TradeItemElements != null ? State.TradeItemElements.Keys.ToList() : null;
            var controls = await dataRepository.GetLocations(id, typesList, dimList);

            // An empty result under a dimension filter is reported, and loading goes on with the
            // empty list, which LoadData then treats as a reason to go back.
            if (dimList != null && !controls.Any())
            {
                Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
            }

            allControls = controls.Select(x => new CellLocation(x, IsDeviation)).Cast<CellContent>().ToList();

            await CalculateMarkedRequiredChecklistByProcess();

            if (!string.IsNullOrEmpty(qrBarcode))
            {
                // Removals are collected first and applied after each loop, because a list cannot
                // change while foreach enumerates it.
                List<LocationObjectFacade> controlsToRemove = new List<LocationObjectFacade>();
                foreach (LocationObjectFacade control in controls)
                {
                    List<ObjectFacade> objectToRemove = new List<ObjectFacade>();
                    foreach (ObjectFacade o in control.Objects)
                    {
                        if (o.QuestionList.Count(x => x.QRBarCode == qrBarcode) == 0 && o.QRBarCode != qrBarcode)
                        {
                            objectToRemove.Add(o);
                        }
                    }

                    if (objectToRemove.Count > 0)
                    {
                        for (int i = 0; i < objectToRemove.Count; i++)
                        {
                            control.Objects.Remove(objectToRemove[i]);
                        }
                    }

                    if (control.Objects.Count == 0)
                    {
                        controlsToRemove.Add(control);
                    }
                }

                if (controlsToRemove.Count > 0)
                {
                    for (int i = 0; i < controlsToRemove.Count; i++)
                    {
                        controls.Remove(controlsToRemove[i]);
                    }
                }

                // No match: a GTIN is looked up online with an offer to add an issue for the trade
                // item. A barcode that is not a GTIN shows no message, and allControls is not
                // rebuilt.
                if (controls.Count == 0)
                {
                    if (BarcodeParser.IsGTIN(qrBarcode))
                    {
                        if (Connectivity.IsConnected)
                        {
                            ProgressView.Show();
                            // The progress view is hidden before the response is checked; if
                            // GetGTIN throws, LoadData's catch hides it.
                            BarcodeResponse gtinResponse = await barcodeRepository.GetGTIN(qrBarcode);
                            ProgressView.Hide();
                            // A non-empty GTIN in the response leads to the trade-item lookup;
                            // otherwise the alert depends on whether the scan had parsed fields.
                            if (!string.IsNullOrEmpty(gtinResponse.GTIN))
                            {
                                organisationId = Int32.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
                                var tradeItem = await barcodeRepository.GetTradeItem(organisationId, appVersion, gtinResponse.GTIN);
                                if (tradeItem != null && tradeItem.Count > 0)
                                {
                                    // The scan result is captured now because
                                    // State.AdvancedScannerResult is cleared below, before the
                                    // user can press Add issue.
                                    AdvancedScannerResult scanResult = State.AdvancedScannerResult;
                                    Notificator.ShowAlert(string.Empty, tradeItem.FirstOrDefault()?.ToString() ?? "", Translate.GetText("Ok"), Translate.GetText("AddIssue"), null, () =>
                                    {
                                        OnAddIssue(tradeItem, scanResult);
                                    });
                                }
                                else
                                {
                                    Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true) ?? "", Translate.GetText("Ok"));
                                }
                            }
                            else if (State.AdvancedScannerResult?.Fields != null)
                            {
                                Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                            }
                            else
                            {
                                Notificator.ShowAlert(Translate.GetText("NotFoundByQrBarcode"));
                            }
                        }
                        else if (State.AdvancedScannerResult?.Fields != null)
                        {
                            // Offline, a scan with parsed fields still lists them as not found;
                            // otherwise the user is told there is no connection.
                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                        }
                        else
                        {
                            Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                        }
                    }
                    State.AdvancedScannerResult = null;
                }
                else if (controls.Count == 1 && controls[0].Objects.Count == 1)
                {
                    // Screens opened here get the location's parent control id, or its own control
                    // id when the parent is 0.
                    long ctrlId = controls[0].ParentControlId != 0 ? controls[0].ParentControlId : controls[0].ControlId;

                    // Exactly one object matched. When the object's own barcode matched, one
                    // question goes straight to the question screen and more go to the object
                    // screen.
                    if (controls[0].Objects[0].QRBarCode == qrBarcode)
                    {
                        if (controls[0].Objects[0].QuestionCount == 1)
                        {
                            ShowQuestionScreen(controls[0].Objects[0].OneQuestion.QuestionType, controls[0].Objects[0].OneQuestion.QuestionsID, controls[0].Objects[0].OneQuestion.ControlId, controls[0].Objects[0].OneQuestion.LocalizationId, controls[0].Objects[0].OneQuestion.ObjectId, ctrlId, true);
                        }
                        else
                        {
                            GalnolioShowViewModel<ObjectViewModel>(
                                    new
                                    {
                                        objectId = controls[0].Objects[0].ObjectID.Value,
                                        locationId = controls[0].Objects[0].LocationId,
                                        controlId = controls[0].Objects[0].ControlId,
                                        parentControlId = ctrlId
                                    }
                                );
                        }
                    }
                    else if (controls[0].Objects[0].QuestionCount == 1 && controls[0].Objects[0].OneQuestion.QRBarCode == qrBarcode)
                    {
                        // Otherwise the match came from a question, and a single question opens
                        // directly.
                        ShowQuestionScreen(controls[0].Objects[0].OneQuestion.QuestionType, controls[0].Objects[0].OneQuestion.QuestionsID, controls[0].Objects[0].OneQuestion.ControlId, controls[0].Objects[0].OneQuestion.LocalizationId, controls[0].Objects[0].OneQuestion.ObjectId, ctrlId, true);
                    }
                    else if (controls[0].Objects[0].QuestionCount > 1)
                    {
                        // A multi-question object matched through one of its questions opens the
                        // object screen with parentId as the parent control.
                        GalnolioShowViewModel<ObjectViewModel>(
                                new
                                {
                                    objectId = controls[0].Objects[0].ObjectID.Value,
                                    locationId = controls[0].Objects[0].LocationId,
                                    controlId = controls[0].Objects[0].ControlId,
                                    parentControlId = parentId
                                }
                            );
                    }
                }
                else
                {
                    // Several matches rebuild the list from the filtered locations. These are new
                    // cells, so the required-checklist marks set above are not on them.
                    allControls = controls.Select(x => new CellLocation(x, IsDeviation)).Cast<CellContent>().ToList();
                }
                // The barcode and the scan it came from are used once, so later reloads show the
                // full list.
                qrBarcode = null;
                State.AdvancedScannerResult = null;
            }
        }

        /// <summary>
        /// Location-mode loader for the main process: fetches every control for id under parentId
        /// as CellProcess cells, then follows the same barcode steps as LoadByProcess.
        /// </summary>
        async Task LoadControlsByLocation()
        {
            ValidateTypesList();

            List<string> dimList = State.TradeItemElements != null ? State.TradeItemElements.Keys.ToList() : null;
            var controls = await dataRepository.GetControls(typesList, id, parentId, dimList);

            if (dimList != null && !controls.Any())
            {
                Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
            }

            allControls = controls.Select(x => new CellProcess(x, true, IsDeviation)).Cast<CellContent>().ToList();

            // Required-checklist marks go on these cells; the barcode rebuild below creates new
            // cells without them.
            await CalculateMarkedRequiredChecklistByLocation();

            if (!string.IsNullOrEmpty(qrBarcode))
            {
                List<ControlObjectFacade> controlsToRemove = new List<ControlObjectFacade>();
                foreach (ControlObjectFacade control in controls)
                {
                    List<ObjectFacade> objectToRemove = new List<ObjectFacade>();
                    foreach (ObjectFacade o in control.Objects)
                    {
                        if (o.QuestionList.Count(x => x.QRBarCode == qrBarcode) == 0 && o.QRBarCode != qrBarcode)
                        {
                            objectToRemove.Add(o);
                        }
                    }

                    if (objectToRemove.Count > 0)
                    {
                        for (int i = 0; i < objectToRemove.Count; i++)
                        {
                            control.Objects.Remove(objectToRemove[i]);
                        }
                    }

                    if (control.Objects.Count == 0)
                    {
                        controlsToRemove.Add(control);
                    }
                }

                if (controlsToRemove.Count > 0)
                {
                    for (int i = 0; i < controlsToRemove.Count; i++)
                    {
                        controls.Remove(controlsToRemove[i]);
                    }
                }

                // Same no-match handling as in LoadByProcess: a GTIN lookup with an Add issue
                // option, or an alert, with the scan result captured before State is cleared.
                if (controls.Count == 0)
                {
                    if (BarcodeParser.IsGTIN(qrBarcode))
                    {
                        if (Connectivity.IsConnected)
                        {
                            ProgressView.Show();
                            BarcodeResponse gtinResponse = await barcodeRepository.GetGTIN(qrBarcode);
                            ProgressView.Hide();
                            if (!string.IsNullOrEmpty(gtinResponse.GTIN))
                            {
                                organisationId = Int32.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
                                var tradeItem = await barcodeRepository.GetTradeItem(organisationId, appVersion, gtinResponse.GTIN);
                                if (tradeItem != null && tradeItem.Count > 0)
                                {
                                    AdvancedScannerResult scanResult = State.AdvancedScannerResult;
                                    Notificator.ShowAlert(string.Empty, tradeItem.FirstOrDefault()?.ToString() ?? "", Translate.GetText("Ok"), Translate.GetText("AddIssue"), null, () =>
                                    {
                                        OnAddIssue(tradeItem, scanResult);
                                    });
                                }
                                else
                                {
                                    Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true) ?? "", Translate.GetText("Ok"));
                                }
                            }
                            else if (State.AdvancedScannerResult?.Fields != null)
                            {
                                Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                            }
                            else
                            {
                                Notificator.ShowAlert(Translate.GetText("NotFoundByQrBarcode"));
                            }
                        }
                        else if (State.AdvancedScannerResult?.Fields != null)
                        {
                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                        }
                        else
                        {
                            Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                        }
                    }
                    State.AdvancedScannerResult = null;
                }
                else if (controls.Count == 1 && controls[0].Objects.Count == 1)
                {
                    // The parent control id, or the control's own id when the parent is 0, goes to
                    // the first two screens below; the multi-question fallback passes parentId.
                    long ctrlId = controls[0].ParentControlId != 0 ? controls[0].ParentControlId : controls[0].ControlId;

                    if (controls[0].Objects[0].QRBarCode == qrBarcode)
                    {
                        if (controls[0].Objects[0].QuestionCount == 1)
                        {
                            ShowQuestionScreen(controls[0].Objects[0].OneQuestion.QuestionType, controls[0].Objects[0].OneQuestion.QuestionsID, controls[0].Objects[0].OneQuestion.ControlId, controls[0].Objects[0].OneQuestion.LocalizationId, controls[0].Objects[0].OneQuestion.ObjectId, ctrlId, true);
                        }
                        else
                        {
                            GalnolioShowViewModel<ObjectViewModel>(
                                    new
                                    {
                                        objectId = controls[0].Objects[0].ObjectID.Value,
                                        locationId = controls[0].Objects[0].LocationId,
                                        controlId = controls[0].Objects[0].ControlId,
                                        parentControlId = ctrlId
                                    }
                                );
                        }
                    }
                    else if (controls[0].Objects[0].QuestionCount == 1 && controls[0].Objects[0].OneQuestion.QRBarCode == qrBarcode)
                    {
                        ShowQuestionScreen(controls[0].Objects[0].OneQuestion.QuestionType, controls[0].Objects[0].OneQuestion.QuestionsID, controls[0].Objects[0].OneQuestion.ControlId, controls[0].Objects[0].OneQuestion.LocalizationId, controls[0].Objects[0].OneQuestion.ObjectId, ctrlId, true);
                    }
                    else if (controls[0].Objects[0].QuestionCount > 1)
                    {
                        GalnolioShowViewModel<ObjectViewModel>(
                                new
                                {
                                    objectId = controls[0].Objects[0].ObjectID.Value,
                                    locationId = controls[0].Objects[0].LocationId,
                                    controlId = controls[0].Objects[0].ControlId,
                                    parentControlId = parentId
                                }
                            );
                    }
                }
                else
                {
                    allControls = controls.Select(x => new CellProcess(x, true, IsDeviation)).Cast<CellContent>().ToList();
                }
                // Used once, as in LoadByProcess, so later reloads list every control.
                qrBarcode = null;
                State.AdvancedScannerResult = null;
            }
        }

        /// <summary>
        /// Loader for a single control: wraps the one control in a CellProcess list and applies the
        /// barcode to its objects. The same no-match and single-match handling as in the other
        /// loaders follows.
        /// </summary>
        async Task LoadControlByLocation()
        {
            ValidateTypesList();
            List<string> dimList = State.TradeItemElements != null ? State.TradeItemElements.Keys.ToList() : null;
            var control = await dataRepository.GetControl(typesList, id, parentId, dimList);

            // A null control under a dimension filter is reported, and the cell is still built
            // from it.
            if (dimList != null && control == null)
            {
                Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
            }

            allControls = new List<CellContent>
            {
                    new CellProcess(control, true, IsDeviation)
            };

            await CalculateMarkedRequiredChecklistByLocation();

            if (!string.IsNullOrEmpty(qrBarcode))
            {
                // Objects are collected first and removed after the loop, because the list cannot
                // change during foreach.
                List<ObjectFacade> objectToRemove = new List<ObjectFacade>();
                foreach (ObjectFacade o in control.Objects)
                {
                    if (o.QuestionList.Count(x => x.QRBarCode == qrBarcode) == 0 && o.QRBarCode != qrBarcode)
                    {
                        objectToRemove.Add(o);
                    }
                }

                if (objectToRemove.Count > 0)
                {
                    for (int i = 0; i < objectToRemove.Count; i++)
                    {
                        control.Objects.Remove(objectToRemove[i]);
                    }
                }

                if (control.Objects.Count == 0)
                {
                    if (BarcodeParser.IsGTIN(qrBarcode))
                    {
                        if (Connectivity.IsConnected)
                        {
                            ProgressView.Show();
                            BarcodeResponse response = await barcodeRepository.GetGTIN(qrBarcode);
                            ProgressView.Hide();
                            if (!string.IsNullOrEmpty(response.GTIN))
                            {
                                organisationId = Int32.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
                                var tradeItem = await barcodeRepository.GetTradeItem(organisationId, appVersion, response.GTIN);
                                if (tradeItem != null && tradeItem.Count > 0)
                                {
                                    AdvancedScannerResult scanResult = State.AdvancedScannerResult;
                                    Notificator.ShowAlert(string.Empty, tradeItem.FirstOrDefault()?.ToString() ?? "", Translate.GetText("Ok"), Translate.GetText("AddIssue"), null, () =>
                                    {
                                        OnAddIssue(tradeItem, scanResult);
                                    });
                                }
                                else
                                {
                                    Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true) ?? "", Translate.GetText("Ok"));
                                }
                            }
                            else if (State.AdvancedScannerResult?.Fields != null)
                            {
                                Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                            }
                            else
                            {
                                Notificator.ShowAlert(Translate.GetText("NotFoundByQrBarcode"));
                            }
                        }
                        else if (State.AdvancedScannerResult?.Fields != null)
                        {
                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true), Translate.GetText("Ok"));
                        }
                        else
                        {
                            Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                        }
                    }
                    State.AdvancedScannerResult = null;
                }
                else if (control.Objects.Count == 1)
                {
                    // Here a matching object with several questions opens with parentId, and the
                    // multi-question fallback below uses ctrlId.
                    long ctrlId = control.ParentControlId != 0 ? control.ParentControlId : control.ControlId;
                    if (control.Objects[0].QRBarCode  == qrBarcode)
                    {
                        if (control.Objects[0].QuestionCount == 1)
                        {
                            ShowQuestionScreen(control.Objects[0].OneQuestion.QuestionType, control.Objects[0].OneQuestion.QuestionsID, control.Objects[0].OneQuestion.ControlId, control.Objects[0].OneQuestion.LocalizationId, control.Objects[0].OneQuestion.ObjectId, ctrlId, true);
                        }
                        else
                        {
                            GalnolioShowViewModel<ObjectViewModel>(
                                    new
                                    {
                                        objectId = control.Objects[0].ObjectID.Value,
                                        locationId = control.Objects[0].LocationId,
                                        controlId = control.Objects[0].ControlId,
                                        parentControlId = parentId
                                    }
                                );
                        }
                    }
                    else if (control.Objects[0].QuestionCount == 1 && control.Objects[0].OneQuestion.QRBarCode == qrBarcode)
                    {
                        ShowQuestionScreen(control.Objects[0].OneQuestion.QuestionType, control.Objects[0].OneQuestion.QuestionsID, control.Objects[0].OneQuestion.ControlId, control.Objects[0].OneQuestion.LocalizationId, control.Objects[0].OneQuestion.ObjectId, ctrlId, true);
                    }
                    else if (control.Objects[0].QuestionCount > 1)
                    {
                        GalnolioShowViewModel<ObjectViewModel>(
                                new
                                {
                                    objectId = control.Objects[0].ObjectID.Value,
                                    locationId = control.Objects[0].LocationId,
                                    controlId = control.Objects[0].ControlId,
                                    parentControlId = ctrlId
                                }
                            );
                    }
                }
                else
                {
                    // Several objects still match, so the list is rebuilt from the trimmed
                    // control, again without the required-checklist marks.
                    allControls = new List<CellContent>
                    {
                             new CellProcess(control, true, IsDeviation)
                    };
                }
                qrBarcode = null;
                State.AdvancedScannerResult = null;
            }
        }

        /// <summary>
        /// Every loader needs a non-empty types list; a null or empty one throws with the ids in
        /// the message, and LoadData catches and logs it.
        /// </summary>
        void ValidateTypesList()
        {
            if (typesList == null || (typesList != null && typesList.Count == 0))
            {
                throw new Exception($"FurtherViewModel DataDbRepository.GetControls: typesList Empty, id = {id}, parentId = {parentId}, isMainProcess = {isMainProcess}");
            }
        }

        /// <summary>
        /// Rebuilds Content from allControls for the current text, case-insensitively through
        /// ToLower. A cell whose name matches is kept whole; a cell matched only through inner
        /// objects is replaced by a copy holding just those objects. Example: text "pump" and a
        /// location "Hall" with objects "Pump 1" and "Valve" give a "Hall" copy with only "Pump 1".
        /// </summary>
        void Search()
        {
            try
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    // Content then refers to the same list instance as allControls.
                    Content = allControls;
                }
                else
                {
                    var lowerText = searchText?.ToLower();
                    List<CellContent> temp = new List<CellContent>();

                    foreach (CellContent cell in allControls)
                    {
                        if (cell.Name.ToLower().Contains(lowerText))
                        {
                            temp.Add(cell);
                        }
                        else if (cell.InnerObjects != null)
                        {
                            if (cell.InnerObjects.Any(x => x.Name.ToLower().Contains(lowerText)))
                            {
                                List<CellContent> inner = cell.InnerObjects.Where(x => x.Name.ToLower().Contains(lowerText)).ToList();
                                if (cell is CellLocation cellLocation)
                                {
                                    // The copy is a new cell built with false as the last
                                    // constructor argument; only InnerObjects, IsChecklistRequired
                                    // and Expanded are set on it here.
                                    CellLocation cTemp = new CellLocation(cellLocation.LocationObjectItem, false) { InnerObjects = inner, IsChecklistRequired = cellLocation.IsChecklistRequired };
                                    cTemp.Expanded = true;
                                    temp.Add(cTemp);
                                }
                                else if (cell is CellProcess cellProcess)
                                {
                                    CellProcess cTemp = new CellProcess(cellProcess.ControlObjectItem, false, false) { InnerObjects = inner, IsChecklistRequired = cellProcess.IsChecklistRequired };
                                    cTemp.Expanded = true;
                                    temp.Add(cTemp);
                                }
                            }
                        }
                    }
                    Content = temp;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs when the user presses Add issue on the trade-item alert. It stores the trade item's
        /// elements in State, where the next LoadData passes their keys to the repository as a
        /// dimension filter, then adds batch, best-before and pack-count values from the scan. It
        /// opens the question screen directly when the first cell holds exactly one object with a
        /// single question.
        /// </summary>
        void OnAddIssue(List<TradeItemResponse> tradeItem, AdvancedScannerResult advancedScannerResult)
        {
            State.TradeItemElements = tradeItem.FirstOrDefault().GetTradeItemElements();

            if (advancedScannerResult != null && advancedScannerResult.Fields != null)
            {
                foreach (GS1Details details in advancedScannerResult.Fields)
                {
                    // GS1 application identifiers 10, 15 and 30 are copied under named keys; other
                    // fields are ignored.
                    switch (details.ID)
                    {
                        case "10":
                            State.TradeItemElements.Add("BatchLotNumber", details.Value);
                            break;
                        case "15":
                            State.TradeItemElements.Add("BestBeforeDate", details.Value);
                            break;
                        case "30":
                            State.TradeItemElements.Add("NoOfRPacks", details.Value);
                            break;
                    }
                }
            }

            // Only the first cell is considered, and only when it holds exactly one object; in any
            // other layout the user stays on the list.
            if (allControls != null && allControls.Any() && allControls[0].InnerObjects != null && allControls[0].InnerObjects.Count == 1 && allControls[0].InnerObjects[0] is CellObject)
            {
                CellObject cellObject = allControls[0].InnerObjects[0] as CellObject;
                if (cellObject != null && cellObject.Item.QuestionCount == 1)
                {
                    // The types list is written to State first so the question screen sees this
                    // screen's types.
                    State.TypesList = typesList;
                    ShowQuestionScreen(cellObject.Item.OneQuestion.QuestionType, cellObject.Item.OneQuestion.QuestionsID, cellObject.Item.OneQuestion.ControlId, cellObject.Item.OneQuestion.LocalizationId, cellObject.Item.OneQuestion.ObjectId, parentControlId, true);
                }
            }
        }

        /// <summary>
        /// Opens issue history for the cell named in the message, but only while this screen is on
        /// top, since the subscription persists behind other screens. The cell is matched by
        /// reference among top-level cells first, then among their inner objects. Top-level cells
        /// supply location and control ids, and inner objects also supply their object id. Ids not
        /// set are sent as 0, and a cell not found opens nothing.
        /// </summary>
        void ShowIssueHistory(ShowIssueHistoryMessage message)
        {
            try
            {
                if (message.CellContent != null && IsTopViewModel)
                {
                    int? locationId = null;
                    int? controlId = null;
                    int? objectId = null;

                    CellContent cellContent = null;

                    bool deeperObject = false;

                    cellContent = allControls.FirstOrDefault(x => x == message.CellContent);

                    if (cellContent == null)
                    {
                        foreach (CellContent cell in allControls)
                        {
                            cellContent = cell.InnerObjects?.FirstOrDefault(x => x == message.CellContent);
                            if (cellContent != null)
                            {
                                deeperObject = true;
                                break;
                            }
                        }
                    }

                    if (cellContent != null)
                    {
                        if (!deeperObject)
                        {
                            if (cellContent is CellLocation cellLocation)
                            {
                                // Ids are narrowed from long to int for the navigation parameters.
                                locationId = (int)cellLocation.LocationItem.LocationID.Value;
                                controlId = (int)cellLocation.LocationItem.ControlId;
                            }
                            else if (cellContent is CellProcess cellProcess)
                            {
                                locationId = (int)cellProcess.ControlItem.LocationId;
                                controlId = (int)cellProcess.ControlItem.ControlId;
                            }
                        }
                        else
                        {
                            if (cellContent is CellObject cellObject)
                            {
                                locationId = (int)cellObject.Item.LocationId;
                                controlId = (int)cellObject.Item.ControlId;
                                objectId = (int)cellObject.Item.ObjectID.Value;
                            }
                        }

                        ShowViewModel<IssueHistoryViewModel>(new
                        {
                            locationId = locationId.HasValue ? locationId.Value : 0,
                            controlId = controlId.HasValue ? controlId.Value : 0,
                            objectId = objectId.HasValue ? objectId.Value : 0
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
