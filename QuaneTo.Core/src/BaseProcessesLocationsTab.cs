/*
 * An abstract tab view model that lists either processes or locations, chosen by a stored
 * DisplayMode setting and filtered by the subclass's TypesList. It offers text search and
 * barcode-scan lookup, and opens a question, object or further screen directly when a selection or
 * scan narrows to one item. OnCreate resolves repositories, subscribes messenger handlers and
 * starts LoadData. LoadData fills allControls, marks required checklists, then Search builds the
 * bound Content from it. OnResume refreshes the last selected process and re-adds the scanner
 * handler, and OnDestroy releases the subscriptions. Shared State (TypesList, TradeItemElements,
 * AdvancedScannerResult), mode and allControls link these steps, so most methods need a finished
 * load first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Subclasses supply only TypesList. Every repository query here passes it, and it is copied
    /// into State.TypesList before any direct navigation.
    /// </summary>
    public abstract class BaseProcessesLocationsTab : ProjectBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Set only by LoadData from the DisplayMode setting. ReloadControls, SearchByScannerCode,
        /// ShowIssueHistory and RefreshSelectedControl branch on it, so before the first load they
        /// see the enum's default value.
        /// </summary>
        private DisplayMode mode;

        /// <summary>
        /// Starts empty, so the first Search after a load shows the full unfiltered list.
        /// </summary>
        private string searchText = string.Empty;
        /// <summary>
        /// The unfiltered cell list that Search, ShowIssueHistory and RefreshSelectedControl read.
        /// If a load returns early with the NoDimData alert it keeps its previous value, which is
        /// null on the first load.
        /// </summary>
        private List<CellContent> allControls;

        /// <summary>
        /// The subscription tokens are static, so every instance of every subclass shares them.
        /// Each subscribe first unsubscribes the previous token, which keeps one live handler per
        /// message type, and that handler belongs to whichever tab subscribed last. The refresh
        /// token is each tab's own, so every tab reloads on a refresh until it is destroyed.
        /// </summary>
        private static MvxSubscriptionToken selectedCellContentMessageToken;
        private MvxSubscriptionToken refreshDataMessageToken;
        /// <summary>
        /// OnSelection, UnregisterScannerMessager and OnDestroy null this after unsubscribing.
        /// OnResume resubscribes only while it is null and no handler exists, so scans are not
        /// handled from a selection until the next resume.
        /// </summary>
        private static MvxSubscriptionToken scannerCodeSearchMessageToken;
        /// <summary>
        /// Subscribed anew on every OnResume. Its handler drops the scanner subscription on request
        /// from elsewhere.
        /// </summary>
        private static MvxSubscriptionToken unregisterScannerCodeSearchMessageToken;
        /// <summary>
        /// Subscribed in OnCreate. ShowIssueHistory also checks IsTopViewModel before acting.
        /// </summary>
        private static MvxSubscriptionToken showIssueHistoryMessageToken;
        /// <summary>
        /// The last scanned code. The scanner handler stores it before SearchByScannerCode runs,
        /// and OnSelection forwards it to FurtherViewModel. OnCreate and the finally block of
        /// SearchByScannerCode reset it to null.
        /// </summary>
        private string qrBarcode;
        /// <summary>
        /// Read once in OnCreate and sent with each GetTradeItem request.
        /// </summary>
        private string appVersion;
        /// <summary>
        /// Parsed again from settings before each use. A missing or non-numeric value makes
        /// int.Parse throw, and the surrounding try block catches it.
        /// </summary>
        private int organisationId;

        /// <summary>
        /// Resolved in OnCreate before LoadData starts, because
        /// CalculateMarkedRequiredChecklistByProcess calls it during loading.
        /// </summary>
        private IChecklistRepository checklistRepository;
        #endregion

        #region Properties

        /// <summary>
        /// True when TypesList holds the name of QuestionType.Deviation. Only the cells built by
        /// LoadByProcess and LoadByLocation receive it; Search copies, ReloadControls and scan
        /// results pass false instead.
        /// </summary>
        private bool IsDeviation =>
            TypesList != null && TypesList.Any(x => x == QuestionType.Deviation.ToString());

        /// <summary>
        /// Question-type names used as the filter for every data query in this class.
        /// </summary>
        public abstract List<string> TypesList { get; }

        /// <summary>
        /// Set to true in OnCreate and false in OnDestroy; nothing in this class reads it.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The process last chosen through OnSelection. RefreshSelectedControl reloads its data on
        /// the next OnResume and then clears it.
        /// </summary>
        private CellProcess selectedProcess;

        private List<CellContent> content;
        /// <summary>
        /// Bound list. Search sets it either to the allControls instance itself or to a new
        /// filtered list, and a multi-result scan replaces it with the scan matches.
        /// </summary>
        public List<CellContent> Content
        {
            get { return content; }
            set { SetProperty(ref content, value); }
        }

        /// <summary>
        /// Every assignment reruns Search immediately, even when the text is unchanged.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                SetProperty(ref searchText, value);
                Search();
            }
        }

        private MvxCommand<CellContent> selectionCommand;
        /// <summary>
        /// Created lazily on first access. It leads to the same OnSelection routing as a
        /// SelectedCellContentMessage.
        /// </summary>
        public MvxCommand<CellContent> SelectionCommand => selectionCommand ??
            (selectionCommand = new MvxCommand<CellContent>(OnSelection));


        #endregion

        #region Constructors
        /// <summary>
        /// Passes false to the base view model constructor; the tab sets up nothing else until
        /// OnCreate.
        /// </summary>
        protected BaseProcessesLocationsTab() : base(false)
        {
        }
        #endregion

        #region Methods Override

        /// <summary>
        /// Routes a tapped process by its counts, and the order of tests decides the target. A
        /// single sub-process with one object and one question opens that question directly.
        /// Otherwise several objects or any sub-process opens FurtherViewModel. Exactly one object
        /// opens its question if it has one question, else ObjectViewModel. No objects with one
        /// question opens the question. Example: ObjectsCount 1 with QuestionCount 3 opens
        /// ObjectViewModel. An item that fits no case, such as zero objects and two questions,
        /// opens nothing.
        /// </summary>
        void OnSelection(CellContent item)
        {
            // A null item or a non-process cell fails the pattern match and is ignored, and so is
            // a process cell whose Item is null.
            if (item is CellProcess controlCell
                && controlCell.Item != null)
            {
                selectedProcess = controlCell;
                // Scans are detached here so the next screen does not trigger this tab's scanner
                // search. OnResume re-adds the handler when the tab returns.
                if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
                {
                    Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                    scannerCodeSearchMessageToken = null;
                }

                // A ParentControlId of 0 falls back to the item's own ControlId. For example,
                // ParentControlId 0 and ControlId 12 give 12, while ParentControlId 5 gives 5.
                var parentControlId =
                    (controlCell.Item.ParentControlId != 0 ? controlCell.Item.ParentControlId : controlCell.Item.ControlId);

                // SubControls[0] is indexed only after SubProcessCount equals 1, so this shortcut
                // assumes that count matches the SubControls list.
                if (controlCell.Item.SubProcessCount == 1
                    && controlCell.Item.SubControls[0].ObjectsCount == 1
                    && controlCell.Item.SubControls[0].QuestionCount == 1)
                {
                    var subProcessQuestionType = controlCell.Item.SubControls[0].OneQuestion.QuestionType;
                    var subProcessQuestionId = controlCell.Item.SubControls[0].OneQuestion.QuestionsID;
                    var subProcessControlId = controlCell.Item.SubControls[0].OneQuestion.ControlId;
                    var subProcessLocalizationId = controlCell.Item.SubControls[0].OneQuestion.LocalizationId;
                    var subProcessObjectId = controlCell.Item.SubControls[0].OneQuestion.ObjectId;

                    // Recomputed from the sub-control, so the question screen gets the
                    // sub-process's parent instead of the tapped item's.
                    parentControlId = (controlCell.Item.SubControls[0].ParentControlId != 0 ? controlCell.Item.SubControls[0].ParentControlId : controlCell.Item.SubControls[0].ControlId);
                    ShowQuestionScreen(
                        subProcessQuestionType,
                        subProcessQuestionId,
                        subProcessControlId,
                        subProcessLocalizationId,
                        subProcessObjectId,
                        parentControlId,
                        true);

                }
                else if (controlCell.Item.ObjectsCount > 1 || controlCell.Item.SubProcessCount > 0)
                {
                    // isMainProcess is true exactly when the item has sub-processes. The title is
                    // the numeric ControlId, and qrBarcode carries any code scanned during the
                    // current search.
                    GalnolioShowViewModel<FurtherViewModel>(
                        new
                        {
                            id = controlCell.Item.ControlId,
                            parentId = controlCell.ParentId,
                            isMainProcess = controlCell.Item.SubProcessCount > 0,
                            title = controlCell.Item.ControlId,
                            parentControlId = parentControlId,
                            qrBarcode = qrBarcode
                        });
                }
                else if (controlCell.Item.ObjectsCount == 1)
                {
                    // Reached only when ObjectsCount is exactly 1 and there are no sub-processes,
                    // since the branch above catches any sub-process.
                    if (controlCell.Item.QuestionCount == 1)
                    {
                        ShowQuestionScreen(
                        controlCell.Item.OneQuestion.QuestionType,
                        controlCell.Item.OneQuestion.QuestionsID,
                        controlCell.Item.OneQuestion.ControlId,
                        controlCell.Item.OneQuestion.LocalizationId,
                        controlCell.Item.OneQuestion.ObjectId,
                        parentControlId , true);
                    }
                    else
                    {
                        // One object with any question count other than 1, including zero, opens
                        // that object's screen with its own location and control ids.
                        GalnolioShowViewModel<ObjectViewModel>(new
                        {
                            objectId = controlCell.Item.OneObject.ObjectID.Value,
                            locationId = controlCell.Item.OneObject.LocationId,
                            controlId = controlCell.Item.OneObject.ControlId,
                            parentControlId = parentControlId
                        });

                    }

                }
                else if (controlCell.Item.QuestionCount == 1)
                {
                    // Covers items with no objects and no sub-processes that still carry exactly
                    // one question.
                    ShowQuestionScreen(
                           controlCell.Item.OneQuestion.QuestionType,
                           controlCell.Item.OneQuestion.QuestionsID,
                           controlCell.Item.OneQuestion.ControlId,
                           controlCell.Item.OneQuestion.LocalizationId,
                           controlCell.Item.OneQuestion.ObjectId,
                           parentControlId, true);
                }

                // Runs for every process cell with an Item, including one that opened nothing. The
                // next screen reads the current filter types from shared State.
                State.TypesList = TypesList;
            }
        }


        /// <summary>
        /// The order matters here. The checklist repository and app version are set before LoadData
        /// starts, and the handlers are subscribed before the async load so refreshes and scans
        /// during loading are handled.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            checklistRepository = Mvx.Resolve<IChecklistRepository>();
            appVersion = GetAppVersion();
            qrBarcode = null;
            IsLoaded = true;

            // This token belongs to the instance, so it is non-null here only if OnCreate runs
            // again before OnDestroy.
            if (refreshDataMessageToken != null && Messenger.HasSubscriptionsFor<RefreshDataMessage>())
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }

            // Strong references keep the handler, and through it this view model, alive until the
            // token is unsubscribed. OnDestroy does not unsubscribe the selection token.
            refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>(
                message => { RunInAsync(LoadData); },
                MvxReference.Strong
            );

            // Because the token is static, this removes whichever tab's selection handler was
            // registered last, leaving this tab as the one receiving selections.
            if (Messenger.HasSubscriptionsFor<SelectedCellContentMessage>())
            {
                Messenger.Unsubscribe<SelectedCellContentMessage>(selectedCellContentMessageToken);
            }
            selectedCellContentMessageToken = Messenger.Subscribe<SelectedCellContentMessage>(
                message => { OnSelection(message.Sender as CellContent); },
                MvxReference.Strong
            );

            // Clears the static scanner token before taking over, so only one scanner handler
            // stays registered.
            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                scannerCodeSearchMessageToken = null;
            }

            // The code is stored in qrBarcode before the search so OnSelection can forward it if
            // the user then picks from a multi-result list.
            scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>(
                message => {
                    qrBarcode = message.ScannerCode;
                    SearchByScannerCode(message.ScannerCode); 
                },
                MvxReference.Strong
            );

            // Same takeover pattern for issue history. The handler's IsTopViewModel check keeps a
            // hidden tab from opening the screen.
            if (showIssueHistoryMessageToken != null && Messenger.HasSubscriptionsFor<ShowIssueHistoryMessage>())
            {
                Messenger.Unsubscribe<ShowIssueHistoryMessage>(showIssueHistoryMessageToken);
                showIssueHistoryMessageToken = null;
            }

            showIssueHistoryMessageToken = Messenger.Subscribe<ShowIssueHistoryMessage>(
                message => {
                    ShowIssueHistory(message);
                },
                MvxReference.Strong
            );

            // LoadData is async void and catches its own errors, so OnCreate continues without
            // waiting for it.
            RunInAsync(LoadData);

            // Published after setup so the flyout is shown while this tab is active.
            Messenger.Publish(new FlyoutVisibleMessage(this, true));
        }

        /// <summary>
        /// The refresh starts first but is not awaited, because RefreshSelectedControl is async
        /// void. The scanner and unregister subscriptions below are set up while it runs.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            RefreshSelectedControl();

            // Subscribes only when both the static token is null and no handler exists, so a
            // scanner handler held by another tab is left in place.
            if (scannerCodeSearchMessageToken == null && !Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>(
                    message => {
                        qrBarcode = message.ScannerCode;
                        SearchByScannerCode(message.ScannerCode);
                    },
                    MvxReference.Strong
                );
            }

            // The unregister handler is replaced on every resume, so the most recently resumed tab
            // owns it.
            if (unregisterScannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<UnregisterScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<UnregisterScannerCodeSearchMessage>(unregisterScannerCodeSearchMessageToken);
                unregisterScannerCodeSearchMessageToken = null;
            }

            unregisterScannerCodeSearchMessageToken = Messenger.Subscribe<UnregisterScannerCodeSearchMessage>(
                message => {
                    UnregisterScannerMessager();
                },
                MvxReference.Strong
            );
        }
        /// <summary>
        /// Adds nothing to the base suspend; subscriptions stay active while suspended.
        /// </summary>
        public override void OnSuspend()
        {
            base.OnSuspend();
        }

        /// <summary>
        /// Clearing State.TradeItemElements drops any scan-based dimension filter, so the next load
        /// anywhere is unfiltered. The static tokens released below may refer to handlers another
        /// tab subscribed later, and releasing them removes those handlers too.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            State.TradeItemElements = null;
            IsLoaded = false;

            if (refreshDataMessageToken != null)
            {
                Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
                refreshDataMessageToken = null;
            }


            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                scannerCodeSearchMessageToken = null;
            }

            if (unregisterScannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<UnregisterScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<UnregisterScannerCodeSearchMessage>(unregisterScannerCodeSearchMessageToken);
                unregisterScannerCodeSearchMessageToken = null;
            }

            if (showIssueHistoryMessageToken != null && Messenger.HasSubscriptionsFor<ShowIssueHistoryMessage>())
            {
                Messenger.Unsubscribe<ShowIssueHistoryMessage>(showIssueHistoryMessageToken);
                showIssueHistoryMessageToken = null;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handles UnregisterScannerCodeSearchMessage. Once the token is null, OnResume is what
        /// brings scanning back.
        /// </summary>
        void UnregisterScannerMessager()
        {
            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                scannerCodeSearchMessageToken = null;
            }
        }

        /// <summary>
        /// Reads the display mode and loads either processes or locations into allControls, then
        /// reapplies the current search text. An empty setting means Process; otherwise the stored
        /// integer is parsed and cast to DisplayMode, and a non-numeric value throws into the
        /// catch. Any error goes to ExceptionHandler, and the progress view is hidden either way.
        /// </summary>
        async void LoadData()
        {
            try
            {
                ProgressView.IsShown = true;

                var settingsMode = Mvx.Resolve<ISettingsRepository>().GetSettingsValue(SettingsKeys.DisplayMode.ToString());
                mode = string.IsNullOrEmpty(settingsMode) ? DisplayMode.Process : (DisplayMode)int.Parse(settingsMode);

                if (mode == DisplayMode.Process)
                {
                    await LoadByProcess();
                }
                else
                {
                    await LoadByLocation();
                }

                // Reapplies the current SearchText to the new list, so an active filter survives a
                // reload. It also runs after an early NoDimData return, against the unchanged
                // allControls.
                Search();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            // Sits outside the try so it runs after both success and a handled exception.
            ProgressView.IsShown = false;
        }

        /// <summary>
        /// Marks locations, and their matching inner processes, that require a full checklist. It
        /// assumes allControls holds CellLocation cells and inner objects are CellProcess cells;
        /// otherwise the Cast throws into the catch. Flags are only set to true, which is enough
        /// because each load builds fresh cells.
        /// </summary>
        async Task InitRequiredChecklistByLocation()
        {
            try
            {
                organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString()));
                var requiredProcesses = (await requiredProcessSettingsRepository.GetRequiredProcessSettings(organisationId))
                        .Where(x => x.FullChecklistDoneRequired).ToList();
                // Cast is lazy and is enumerated again by each FirstOrDefault, which keeps the
                // lookups inside the loop cheap to write but repeated.
                var locations = allControls.Cast<CellLocation>();
                foreach (var requiredItem in requiredProcesses)
                {
                    // Only the first location with a matching LocationID is marked for each
                    // required setting.
                    var location = locations.FirstOrDefault(x => x.Item.LocationID == requiredItem.LocationId);
                    if (location != null)
                    {
                        location.IsChecklistRequired = true;
                        // Matches the inner process by ParentProcessId against its ControlItem's
                        // ControlId.
                        var requiredProcess = location.InnerObjects.Cast<CellProcess>().FirstOrDefault(x => x.ControlItem.ControlId == requiredItem.ParentProcessId);
                        if (requiredProcess != null)
                        {
                            requiredProcess.IsChecklistRequired = true;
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
        /// Marks each required process and decides, for each of its sub-processes, whether
        /// checklists are marked for all objects at a required location. Example: a required
        /// location with 3 objects and 3 marked checklists for the sub-process's ControlId sets
        /// MarkedChecklistRequired. With 2 it stays false. Any one qualifying location is enough,
        /// because later locations never reset the flag to false. It assumes allControls holds
        /// CellProcess cells.
        /// </summary>
        async Task CalculateMarkedRequiredChecklistByProcess()
        {
            try
            {
                organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString()));
                var required = await requiredProcessSettingsRepository.GetRequiredProcessSettings(organisationId);
                // Only settings with FullChecklistDoneRequired count, both for the process ids and
                // for the per-process location ids below.
                required = required.Where(x => x.FullChecklistDoneRequired).ToList();
                var requiredProcessesId = required.Select(x => x.ParentProcessId).ToList();

                // The Where is lazy, so the null test always passes and Any does the real check.
                var processes = allControls.Cast<CellProcess>().Where(x => requiredProcessesId.Contains(x.Item.ControlId));
                if (processes != null && processes.Any())
                {
                    foreach (var process in processes)
                    {
                        process.IsChecklistRequired = true;
                        foreach (var innerObject in process.InnerObjects)
                        {
                            // Reset before checking, so a sub-process that no longer qualifies
                            // loses the mark when this runs again from RefreshSelectedControl.
                            innerObject.MarkedChecklistRequired = false;

                            // Inner objects are expected to be CellProcess; the as cast would give
                            // null otherwise, and the next line would throw into the catch.
                            var subProcess = innerObject as CellProcess;
                            // One repository call per inner object, so the time this takes grows
                            // with the number of sub-processes.
                            var locations = await dataRepository.GetLocations(subProcess.ControlItem.ControlId, TypesList);
                            // Only locations configured for this process's ControlId are checked.
                            // The same list is rebuilt for each inner object.
                            var requiredLocationsId = required.Where(x => x.ParentProcessId == process.Item.ControlId).Select(x => x.LocationId).ToList();
                            foreach (var location in locations.Where(x => requiredLocationsId.Contains(x.LocationID.Value)))
                            {
                                var checklists = checklistRepository.MarkedRequiredChecklists(location.LocationID.Value, process.Item.ControlId);
                                if (checklists != null && checklists.Any())
                                {
                                    var count = checklists.Count(x => x.ControlId == subProcess.Item.ControlId);
                                    // Requires a positive count equal to the location's object
                                    // count. A location with null Objects never qualifies.
                                    if (count > 0 && location.Objects != null && location.Objects.Count == count)
                                    {
                                        innerObject.MarkedChecklistRequired = true;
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
        /// Loads top-level controls, filtered by TypesList and by the keys of
        /// State.TradeItemElements when a scan set them. A null dimList means no dimension filter.
        /// </summary>
        async Task LoadByProcess()
        {
            var repo = Mvx.Resolve<IDataRepository>();

            var dimList = State.TradeItemElements != null
                ? new List<string>(State.TradeItemElements.Keys)
                : null;

            //Fetch N level controls
            var controls = await repo.GetControls(TypesList, dimList);

            // When a dimension filter matches nothing, the filter is dropped and the user is
            // alerted. allControls keeps its previous contents.
            if(dimList != null && !controls.Any())
            {
                State.TradeItemElements = null;
                Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
                return;
            }

            // Each control becomes a process cell carrying the IsDeviation flag.
            allControls = controls.Select(x => new CellProcess(x, true, IsDeviation)).Cast<CellContent>().ToList();

            // Must follow the assignment above, because the marking reads allControls.
            await CalculateMarkedRequiredChecklistByProcess();

            // Direct navigation happens only for a dimension-filtered load with exactly one
            // control. A control without sub-controls opens its single question. A control with
            // one sub-control opens that sub-control's question only when its object yields
            // exactly one question. Any other shape just leaves the list shown.
            if (dimList != null && controls != null && controls.Count == 1)
            {
                State.TypesList = TypesList;
                if (controls[0].SubControls == null || !controls[0].SubControls.Any())
                {
                    var parentControlId = (controls[0].ParentControlId != 0 ? controls[0].ParentControlId : controls[0].ControlId);
                    ShowQuestionScreen(
                        controls[0].OneQuestion.QuestionType,
                        controls[0].OneQuestion.QuestionsID,
                        controls[0].OneQuestion.ControlId,
                        controls[0].OneQuestion.LocalizationId,
                        controls[0].OneQuestion.ObjectId,
                        parentControlId,
                        true);
                }
                else
                if (controls[0].SubControls != null && controls[0].SubControls.Count == 1)
                {
                    var parentControlId = (controls[0].SubControls[0].ParentControlId != 0 ? controls[0].SubControls[0].ParentControlId : controls[0].SubControls[0].ControlId);
                    // Questions are fetched again with the same dimension keys, so the count
                    // reflects the filtered set.
                    var subQuestions = await repo.GetQuestions(controls[0].SubControls[0].OneObject.ObjectID.Value,
                        controls[0].SubControls[0].OneObject.ControlId,
                            controls[0].SubControls[0].OneObject.LocationId,
                            TypesList,
                            dimList);

                    if (subQuestions != null && subQuestions.Count == 1)
                    {
                        ShowQuestionScreen(
                            subQuestions[0].QuestionType,
                            subQuestions[0].QuestionsID,
                            subQuestions[0].ControlId,
                            subQuestions[0].LocalizationId,
                            subQuestions[0].ObjectId,
                            parentControlId,
                            true);
                    }
                }
            }
        }

        /// <summary>
        /// The location-mode counterpart of LoadByProcess. It uses the same dimension filter, the
        /// same NoDimData fallback and the same shortcut into a single question.
        /// </summary>
        async Task LoadByLocation()
        {
            var repo = Mvx.Resolve<IDataRepository>();

            var dimList = State.TradeItemElements != null
                ? new List<string>(State.TradeItemElements.Keys)
                : null;

            //Fetch N level Locations
            var controls = await repo.GetLocations(TypesList, dimList);

            // Same fallback as in process mode: drop the filter, alert, and keep the previous
            // allControls.
            if (dimList != null && !controls.Any())
            {
                State.TradeItemElements = null;
                Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
                return;
            }

            // Location cells carry the IsDeviation flag, and required-checklist flags are added
            // next.
            allControls = controls.Select(x => new CellLocation(x, IsDeviation)).Cast<CellContent>().ToList();

            await InitRequiredChecklistByLocation();

            // Shortcuts only when a filtered load yields one location with exactly one control.
            if (dimList != null && controls != null && controls.Count == 1 && controls[0].Controls != null && controls[0].Controls.Count == 1)
            {
                State.TypesList = TypesList;
                // A single question on the control wins. Only otherwise is a single sub-control
                // examined.
                if (controls[0].Controls[0].Questions.Count == 1)
                {
                    var parentControlId = (controls[0].Controls[0].ParentControlId != 0 ? controls[0].Controls[0].ParentControlId : controls[0].Controls[0].ControlId);
                    ShowQuestionScreen(
                        controls[0].Controls[0].OneQuestion.QuestionType,
                        controls[0].Controls[0].OneQuestion.QuestionsID,
                        controls[0].Controls[0].OneQuestion.ControlId,
                        controls[0].Controls[0].OneQuestion.LocalizationId,
                        controls[0].Controls[0].OneQuestion.ObjectId,
                        parentControlId,
                        true);
                }
                else
                if (controls[0].Controls[0].SubControls.Count == 1)
                {
                    // Both the zero test and the value are taken from the sub-control.
                    var parentControlId = (controls[0].Controls[0].SubControls[0].ParentControlId != 0 ? controls[0].Controls[0].SubControls[0].ParentControlId : controls[0].Controls[0].SubControls[0].ControlId);
                    // Opens the sub-control's question only when it has exactly one. Otherwise the
                    // list simply stays.
                    if (controls[0].Controls[0].SubControls[0].Questions.Count == 1)
                    {
                        ShowQuestionScreen(
                        controls[0].Controls[0].SubControls[0].OneQuestion.QuestionType,
                        controls[0].Controls[0].SubControls[0].OneQuestion.QuestionsID,
                        controls[0].Controls[0].SubControls[0].OneQuestion.ControlId,
                        controls[0].Controls[0].SubControls[0].OneQuestion.LocalizationId,
                        controls[0].Controls[0].SubControls[0].OneQuestion.ObjectId,
                        parentControlId,
                        true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens IssueHistoryViewModel for the cell named in the message, but only while this tab
        /// is the top view model. It looks for the cell first among top-level cells, then among
        /// each cell's inner objects. A missing id is sent as 0. Example: in Location mode an inner
        /// process with LocationId 4 and ControlId 9 sends (4, 9); in Process mode it sends (0, 9).
        /// A top-level location sends only its LocationID.
        /// </summary>
        void ShowIssueHistory(ShowIssueHistoryMessage message)
        {
            try
            {
                if (message.CellContent != null && IsTopViewModel)
                {
                    CellContent focusedCell = null;
                    var isSubControl = false;

                    // Top-level cells are tried first. A cell found only in the loop below is
                    // treated as a sub-control.
                    focusedCell = allControls.FirstOrDefault(x => x == message.CellContent);
                    if (focusedCell == null)
                    {
                        foreach (var item in allControls)
                        {
                            // Cells with null InnerObjects are skipped by the null-conditional
                            // call.
                            focusedCell = item.InnerObjects?.FirstOrDefault(x => x == message.CellContent);
                            if (focusedCell != null)
                            {
                                isSubControl = true;
                                break;
                            }
                        }
                    }

                    if (focusedCell != null)
                    {
                        int? locId = null;
                        int? contId = null;

                        if(!isSubControl)
                        {
                            if(focusedCell is CellLocation focusedLocation)
                            {
                                locId = (int)focusedLocation.Item.LocationID.Value;
                            }
                            else if(focusedCell is CellProcess focused)
                            {
                                contId = (int)focused.Item.ControlId;
                            }
                        }
                        else
                        {
                            if (focusedCell is CellProcess focused)
                            {
                                // An inner process carries a location only in Location mode, where
                                // it sits under a location cell.
                                if (mode == DisplayMode.Location)
                                {
                                    locId = (int)focused.Item.LocationId;
                                    contId = (int)focused.Item.ControlId;
                                }
                                else
                                {
                                    contId = (int)focused.Item.ControlId;
                                }
                            }
                        }
                        
                        // Uses ShowViewModel, unlike the Galnolio navigation helper used elsewhere
                        // in this class.
                        ShowViewModel<IssueHistoryViewModel>(
                            new
                            {
                                locationId = locId != null ? (int)locId : 0,
                                controlId = contId != null ? (int)contId : 0
                            });
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Builds Content from allControls using a case-insensitive substring match on Name. A
        /// matching parent is kept whole with all its children. Otherwise a parent whose children
        /// match is copied, expanded, holding only the matching children. Example: searching "pump"
        /// over location "Hall A" with children "Pump 1" and "Valve" yields a new expanded "Hall A"
        /// with only "Pump 1". With empty text and a null allControls, Content becomes null; with
        /// non-empty text the loop throws into the catch.
        /// </summary>
        void Search()
        {
            try
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    // Content becomes the same list instance as allControls, not a copy.
                    Content = allControls;
                }
                else
                {
                    // ToLower uses the current culture for both sides, so matching follows that
                    // culture's case rules.
                    var lowerText = searchText?.ToLower();
                    var newContent = new List<CellContent>();
                    foreach (var cell in allControls)
                    {
                        if (cell.Name.ToLower().Contains(lowerText))
                        {
                            newContent.Add(cell);
                        }
                        else if (cell.InnerObjects != null)
                        {
                            if (cell.InnerObjects.Any(x => x.Name.ToLower().Contains(lowerText)))
                            {
                                var innerList = cell.InnerObjects.Where(x => x.Name.ToLower().Contains(lowerText)).ToList();
                                if (cell is CellLocation location)
                                {
                                    // The copy shares the original Item and the matching child
                                    // instances, so child flags carry over. Only
                                    // IsChecklistRequired is copied from the parent, and false is
                                    // passed where the load passed IsDeviation.
                                    var locCell = new CellLocation(location.Item, false)
                                    {
                                        InnerObjects = innerList,
                                        IsChecklistRequired = location.IsChecklistRequired,
                                        Expanded = true
                                    };
                                    newContent.Add(locCell);
                                }
                                else if (cell is CellProcess process)
                                {
                                    // Same copy rule for process parents. Both constructor flags
                                    // are false here, unlike the cells built in LoadByProcess.
                                    var locCell = new CellProcess(process.Item, false, false)
                                    {
                                        InnerObjects = innerList,
                                        IsChecklistRequired = process.IsChecklistRequired,
                                        Expanded = true
                                    };
                                    newContent.Add(locCell);
                                }
                            }
                        }
                    }

                    Content = newContent;
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs from the AddIssue button of the trade-item alert. It stores the first trade item's
        /// elements as State.TradeItemElements, adds three scanned fields, and reloads. On the next
        /// load those keys become the dimension filter passed to the repositories.
        /// </summary>
        void OnAddIssue(List<TradeItemResponse> tradeItem, AdvancedScannerResult advancedScannerResult)
        {
            if(tradeItem != null)
            {
                // Only the first trade item in the list contributes elements.
                State.TradeItemElements = tradeItem.FirstOrDefault().GetTradeItemElements();
            }

            if(advancedScannerResult != null && advancedScannerResult.Fields != null)
            {
                foreach (var gs1DataElement in advancedScannerResult.Fields)
                {
                    // IDs "10", "15" and "30" are stored under BatchLotNumber, BestBeforeDate and
                    // NoOfRPacks; any other ID is ignored.
                    switch (gs1DataElement.ID)
                    {
                        case "10":
                            State.TradeItemElements.Add("BatchLotNumber", gs1DataElement.Value);
                            break;

                        case "15":
                            State.TradeItemElements.Add("BestBeforeDate", gs1DataElement.Value);
                            break;

                        case "30":
                            State.TradeItemElements.Add("NoOfRPacks", gs1DataElement.Value);
                            break;
                    }
                }
            }

            // LoadData re-reads the display mode and applies the new dimension keys.
            RunInAsync(LoadData);
        }

        /// <summary>
        /// Rebuilds allControls for the current mode with the same dimension filter and NoDimData
        /// fallback as the loaders. It differs in that it builds cells with false flags, marks no
        /// required checklists, does no direct navigation and shows no progress. It then reapplies
        /// the search text.
        /// </summary>
        async void ReloadControls()
        {
            var repo = Mvx.Resolve<IDataRepository>();

            var dimList = State.TradeItemElements != null
                ? new List<string>(State.TradeItemElements.Keys)
                : null;

            if (mode == DisplayMode.Process)
            {
                var controls = await repo.GetControls(TypesList, dimList);

                if (dimList != null && !controls.Any())
                {
                    State.TradeItemElements = null;
                    Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
                    return;
                }

                allControls = controls.Select(x => new CellProcess(x, true, false)).Cast<CellContent>().ToList();
            }
            else
            {
                var locations = await repo.GetLocations(TypesList, dimList);

                if (dimList != null && !locations.Any())
                {
                    State.TradeItemElements = null;
                    Notificator.ShowAlert(Translate.GetText("NoDimData"), Translate.GetText("Ok"), null);
                    return;
                }
                allControls = locations.Select(x => new CellLocation(x, false)).Cast<CellContent>().ToList();
            }

            Search();
        }

        /// <summary>
        /// Looks up controls or locations by a scanned code and acts on the number of matches. One
        /// match navigates straight to a question or object screen. Several matches replace Content
        /// with them. None triggers an online GTIN trade-item lookup when the code passes
        /// BarcodeParser.IsGTIN. The finally block clears AdvancedScannerResult and qrBarcode on
        /// every path.
        /// </summary>
        async void SearchByScannerCode(string scannerCode)
        {
            ProgressView.Show();
            try
            {
                var repo = Mvx.Resolve<IDataRepository>();

                // A code without "(" clears the dimension filter, so any later load is unfiltered.
                if (!string.IsNullOrEmpty(scannerCode) && !scannerCode.Contains("("))
                {
                    State.TradeItemElements = null;
                }
                else if (!string.IsNullOrEmpty(scannerCode))
                {
                    // For a code containing "(", a result that passes IsGTIN replaces the code.
                    // Otherwise a stored "GTIN" entry in TradeItemElements, if any, is used for
                    // the lookup.
                    var withOutAI = BarcodeParser.WithoutGTINAI(scannerCode);
                    if (BarcodeParser.IsGTIN(withOutAI))
                    {
                        scannerCode = withOutAI;
                    }
                    else
                    {
                        if (State.TradeItemElements != null && State.TradeItemElements.Any(x => x.Key == "GTIN"))
                        {
                            scannerCode = State.TradeItemElements["GTIN"];
                        }
                    }
                }

                if (mode == DisplayMode.Process)
                {
                    var controls = await repo.GetControlsByQrBarCode(TypesList, scannerCode);
                    // A single match navigates; its shape, tested in the order below, decides the
                    // target.
                    if (controls.Count == 1)
                    {
                        State.TypesList = TypesList;
                        // A control with no sub-controls and one object has that object's
                        // questions fetched with the current dimension keys. Exactly one question
                        // opens directly; any other count opens the object screen.
                        if ((controls[0].SubControls == null
                            || (controls[0].SubControls != null && controls[0].SubControls.Count == 0))
                            && controls[0].ObjectsCount == 1)
                        {
                            var parentControlId = controls[0].ParentControlId != 0 ? controls[0].ParentControlId : controls[0].ControlId;
                            var dims = State.TradeItemElements != null ? new List<string>(State.TradeItemElements.Keys) : null;
                            var questions = await repo.GetQuestions(controls[0].OneObject.ObjectID.Value,
                                controls[0].OneObject.ControlId,
                                controls[0].OneObject.LocationId,
                                TypesList,
                                dims);
                            if (questions != null && questions.Count == 1)
                            {
                                ShowQuestionScreen(
                                        questions[0].QuestionType,
                                        questions[0].QuestionsID,
                                        questions[0].ControlId,
                                        questions[0].LocalizationId,
                                        questions[0].ObjectId,
                                        parentControlId,
                                        true);
                            }
                            else
                            {
                                GalnolioShowViewModel<ObjectViewModel>(new
                                {
                                    objectId = controls[0].OneObject.ObjectID.Value,
                                    locationId = controls[0].OneObject.LocationId,
                                    controlId = controls[0].OneObject.ControlId,
                                    parentControlId = parentControlId
                                });
                            }
                        }
                        else if ((controls[0].SubControls == null
                            || (controls[0].SubControls != null && controls[0].SubControls.Count == 0))
                            && controls[0].QuestionCount == 1)
                        {
                            var parentControlId = controls[0].ParentControlId != 0 ? controls[0].ParentControlId : controls[0].ControlId;
                            ShowQuestionScreen(
                                controls[0].OneQuestion.QuestionType,
                                controls[0].OneQuestion.QuestionsID,
                                controls[0].OneQuestion.ControlId,
                                controls[0].OneQuestion.LocalizationId,
                                controls[0].OneQuestion.ObjectId,
                                parentControlId,
                                true);
                        }
                        else if (controls[0].SubControls != null && controls[0].SubControls.Count == 1 && controls[0].SubControls[0].ObjectsCount == 1)
                        {
                            var dims = State.TradeItemElements != null ? new List<string>(State.TradeItemElements.Keys) : null;
                            var parentControlId = controls[0].SubControls[0].ParentControlId != 0 ? controls[0].SubControls[0].ParentControlId : controls[0].SubControls[0].ControlId;
                            var questions = await repo.GetQuestions(controls[0].SubControls[0].OneObject.ObjectID.Value,
                                controls[0].SubControls[0].OneObject.ControlId,
                                controls[0].SubControls[0].OneObject.LocationId,
                                TypesList,
                                dims);
                            if (questions != null && questions.Count == 1)
                            {
                                ShowQuestionScreen(
                                        questions[0].QuestionType,
                                        questions[0].QuestionsID,
                                        questions[0].ControlId,
                                        questions[0].LocalizationId,
                                        questions[0].ObjectId,
                                        parentControlId,
                                        true);
                            }
                            else
                            {
                                GalnolioShowViewModel<ObjectViewModel>(new
                                {
                                    objectId = controls[0].SubControls[0].OneObject.ObjectID.Value,
                                    locationId = controls[0].SubControls[0].OneObject.LocationId,
                                    controlId = controls[0].SubControls[0].OneObject.ControlId,
                                    parentControlId = parentControlId
                                });
                            }
                        }
                        else if (controls[0].SubControls != null && controls[0].SubControls.Count == 1 && controls[0].SubControls[0].QuestionCount == 1)
                        {
                            var parentControlId = controls[0].SubControls[0].ParentControlId != 0 ? controls[0].SubControls[0].ParentControlId : controls[0].SubControls[0].ControlId;
                            ShowQuestionScreen(controls[0].SubControls[0].OneQuestion.QuestionType,
                                    controls[0].SubControls[0].OneQuestion.QuestionsID,
                                    controls[0].SubControls[0].OneQuestion.ControlId,
                                    controls[0].SubControls[0].OneQuestion.LocalizationId,
                                    controls[0].SubControls[0].OneQuestion.ObjectId,
                                    parentControlId,
                                    true);
                        }
                    }
                    else
                    {
                        // For several matches, controls and sub-controls that have questions but
                        // no objects get their objects fetched per question, dropping nulls.
                        // OneObject is then set when exactly one was found, and ObjectsCount is
                        // updated, so the counts OnSelection tests are filled in. Example: 3
                        // questions returning 2 objects give ObjectsCount 2 and leave OneObject
                        // unset.
                        foreach (var control in controls)
                        {
                            if(control.Questions != null && control.Questions.Count > 0)
                            {
                                if (control.Objects == null || (control.Objects != null && control.Objects.Count == 0))
                                {
                                    if (control.Objects == null) control.Objects = new List<DataAccess.Object>();

                                    foreach (var question in control.Questions)
                                    {
                                        var obj = await repo.GetObject(question.ObjectId, question.LocalizationId, question.ControlId);
                                        if (obj != null)
                                        {
                                            control.Objects.Add(obj);
                                        }
                                    }

                                    if(control.Objects.Count == 1)
                                    {
                                        control.OneObject = control.Objects.FirstOrDefault();
                                    }
                                    control.ObjectsCount = control.Objects.Count;
                                }
                            }

                            if (control.SubControls != null && control.SubControls.Count > 0)
                            {
                                foreach (var subControl in control.SubControls)
                                {
                                    if (subControl.Questions != null && subControl.Questions.Count > 0)
                                    {
                                        if (subControl.Objects == null || (subControl.Objects != null && subControl.Objects.Count == 0))
                                        {
                                            if (subControl.Objects == null) subControl.Objects = new List<DataAccess.Object>();

                                            foreach (var question in subControl.Questions)
                                            {
                                                var obj = await repo.GetObject(question.ObjectId, question.LocalizationId, question.ControlId);
                                                if (obj != null)
                                                {
                                                    subControl.Objects.Add(obj);
                                                }
                                            }

                                            if (subControl.Objects.Count == 1)
                                            {
                                                subControl.OneObject = subControl.Objects.FirstOrDefault();
                                            }
                                            subControl.ObjectsCount = subControl.Objects.Count;
                                        }
                                    }
                                }
                            }

                        }

                        // With no matches, a code that fails IsGTIN shows nothing, and only the
                        // scanner result is cleared.
                        if (controls.Count == 0)
                        {
                            if (BarcodeParser.IsGTIN(scannerCode))
                            {
                                // Offline, the scanner result's text is shown when it has fields;
                                // otherwise a connection error is shown.
                                if (Connectivity.IsConnected)
                                {
                                    var barcodeRepo = Mvx.Resolve<IBarcodeRepository>();

                                    // GetGTIN resolves the code. An empty GTIN in the reply leads
                                    // to the not-found alert below.
                                    var retVal = await barcodeRepo.GetGTIN(scannerCode);
                                    if (!String.IsNullOrEmpty(retVal.GTIN))
                                    {
                                        organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString()));
                                        // Leading zeros are cleared from the GTIN before the
                                        // trade-item request, which also sends the organisation id
                                        // and app version.
                                        var tradeItem = await barcodeRepo.GetTradeItem(organisationId, appVersion, retVal.GTIN.ClearLeadingZeros());
                                        if (tradeItem != null && tradeItem.Count > 0)
                                        {
                                            // Copied to a local because
                                            // State.AdvancedScannerResult is cleared below and in
                                            // finally before the user can press AddIssue. The
                                            // lambda keeps this copy for OnAddIssue.
                                            var advancedScannerResult = State.AdvancedScannerResult;
                                            Notificator.ShowAlert(string.Empty, tradeItem.FirstOrDefault()?.ToString() ?? "",
                                            Translate.GetText("Ok"), Translate.GetText("AddIssue"), null, () => OnAddIssue(tradeItem, advancedScannerResult)
                                                );
                                        }
                                        else
                                        {
                                            // The alert body is the scanner result's text, or an
                                            // empty string when there is none.
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true) ?? "",
                                                Translate.GetText("Ok")
                                                );
                                        }

                                    }
                                    else
                                    {
                                        if (State.AdvancedScannerResult?.Fields != null)
                                        {
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true),
                                            Translate.GetText("Ok"));
                                        }
                                        else
                                        {
                                            // Without scanner fields the raw scanned code is shown
                                            // instead.
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), scannerCode,
                                            Translate.GetText("Ok")
                                            );
                                        }
                                    }
                                }
                                else
                                {
                                    if (State.AdvancedScannerResult?.Fields != null)
                                    {
                                        Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true),
                                        Translate.GetText("Ok"));
                                    }
                                    else
                                    {
                                        Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                                    }

                                }
                            }

                            // Cleared here as well as in finally, so the rest of this method no
                            // longer sees the scan data.
                            State.AdvancedScannerResult = null;
                        }
                        else
                        {
                            // Only Content changes. allControls keeps the full list, so the next
                            // Search or load restores it.
                            Content = controls.Select(x => new CellProcess(x, false, false)).Cast<CellContent>().ToList();
                        }
                    }
                }
                else
                {
                    // Location-mode lookup. A direct jump needs one location with exactly one
                    // control.
                    var locations = await repo.GetLocationByQrBarcode(TypesList, scannerCode);
                    if (locations.Count == 1 && locations[0].Controls != null && locations[0].Controls.Count == 1)
                    {
                        State.TypesList = TypesList;

                        var parentControlId = locations[0].Controls[0].ParentControlId != 0 ? locations[0].Controls[0].ParentControlId : locations[0].Controls[0].ControlId;
                        // Unlike process mode, a single object is checked before a single question
                        // and opens the object screen without fetching questions.
                        if (locations[0].Controls[0].Objects.Count == 1)
                        {
                            GalnolioShowViewModel<ObjectViewModel>(new
                            {
                                objectId = locations[0].Controls[0].OneObject.ObjectID.Value,
                                locationId = locations[0].Controls[0].OneObject.LocationId,
                                controlId = locations[0].Controls[0].OneObject.ControlId,
                                parentControlId = parentControlId
                            });
                        }
                        else
                        if (locations[0].Controls[0].Questions.Count == 1)
                        {
                            ShowQuestionScreen(
                                locations[0].Controls[0].OneQuestion.QuestionType,
                                locations[0].Controls[0].OneQuestion.QuestionsID,
                                locations[0].Controls[0].OneQuestion.ControlId,
                                locations[0].Controls[0].OneQuestion.LocalizationId,
                                locations[0].Controls[0].OneQuestion.ObjectId,
                                parentControlId,
                                true);
                        }
                        else
                        if (locations[0].Controls[0].SubControls.Count == 1)
                        {
                            // The sub-control's own parent id is used for both of its targets
                            // below.
                            var parentSubControlId = locations[0].Controls[0].SubControls[0].ParentControlId != 0 ? locations[0].Controls[0].SubControls[0].ParentControlId : locations[0].Controls[0].SubControls[0].ControlId;
                            if (locations[0].Controls[0].SubControls[0].Objects.Count == 1)
                            {
                                GalnolioShowViewModel<ObjectViewModel>(new
                                {
                                    objectId = locations[0].Controls[0].SubControls[0].OneObject.ObjectID.Value,
                                    locationId = locations[0].Controls[0].SubControls[0].OneObject.LocationId,
                                    controlId = locations[0].Controls[0].SubControls[0].OneObject.ControlId,
                                    parentControlId = parentSubControlId
                                });
                            }
                            else
                            if (locations[0].Controls[0].SubControls[0].Questions.Count == 1)
                            {
                                ShowQuestionScreen(
                                locations[0].Controls[0].SubControls[0].OneQuestion.QuestionType,
                                locations[0].Controls[0].SubControls[0].OneQuestion.QuestionsID,
                                locations[0].Controls[0].SubControls[0].OneQuestion.ControlId,
                                locations[0].Controls[0].SubControls[0].OneQuestion.LocalizationId,
                                locations[0].Controls[0].SubControls[0].OneQuestion.ObjectId,
                                parentSubControlId,
                                true);
                            }
                        }
                    }
                    else
                    {
                        // Same GTIN fallback as in process mode, used when no location matches.
                        if (locations.Count == 0)
                        {
                            //Check barcode if it is GTIN and show object data
                            if (BarcodeParser.IsGTIN(scannerCode))
                            {
                                if (Connectivity.IsConnected)
                                {
                                    var barcodeRepo = Mvx.Resolve<IBarcodeRepository>();

                                    var retVal = await barcodeRepo.GetGTIN(scannerCode);
                                    if (!string.IsNullOrEmpty(retVal.GTIN))
                                    {
                                        organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString()));
                                        var tradeItem = await barcodeRepo.GetTradeItem(organisationId, appVersion, retVal.GTIN.ClearLeadingZeros());
                                        if (tradeItem != null && tradeItem.Count > 0)
                                        {
                                            var advancedScannerResult = State.AdvancedScannerResult;
                                            Notificator.ShowAlert(string.Empty, tradeItem.FirstOrDefault()?.ToString() ?? "",
                                            Translate.GetText("Ok"), Translate.GetText("AddIssue"), null, () => OnAddIssue(tradeItem, advancedScannerResult)
                                                );
                                        }
                                        else
                                        {
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true) ?? "",
                                                Translate.GetText("Ok")
                                                );
                                        }

                                    }
                                    else
                                    {
                                        if (State.AdvancedScannerResult?.Fields != null)
                                        {
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true),
                                            Translate.GetText("Ok"));
                                        }
                                        else
                                        {
                                            Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), scannerCode,
                                            Translate.GetText("Ok")
                                            );
                                        }
                                    }
                                }
                                else
                                {
                                    if (State.AdvancedScannerResult?.Fields != null)
                                    {
                                        Notificator.ShowAlert(Translate.GetText("TradeItemNotFound"), State.AdvancedScannerResult?.ToString(true),
                                        Translate.GetText("Ok"));
                                    }
                                    else
                                    {
                                        Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                                    }
                                }
                            }

                            State.AdvancedScannerResult = null;
                        }
                        else
                        {
                            // Several matching locations replace Content with plain location
                            // cells; allControls is left unchanged.
                            Content = locations.Select(x => new CellLocation(x, false)).Cast<CellContent>().ToList();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // When the scan carried parsed fields, their text is shown in place of the generic
                // exception handling.
                if (State.AdvancedScannerResult?.Fields != null)
                {
                    Notificator.ShowAlert(string.Empty, State.AdvancedScannerResult?.ToString(true),
                        Translate.GetText("Ok")
                        );
                }
                else
                {
                    ExceptionHandler(e);
                }
            }
            finally
            {
                // Runs on every path, so the scanner result and qrBarcode never outlive one
                // search.
                State.AdvancedScannerResult = null;
                qrBarcode = null;
            }
            // Outside the finally, but reached after both success and a handled exception because
            // the catch does not rethrow.
            ProgressView.Hide();
        }

        /// <summary>
        /// Reloads only the data behind the last selected process after returning from its screen,
        /// and updates the matching cell in place. In Process mode it fetches the top-level control
        /// by the selection's parent id, then recomputes the checklist marks. In Location mode it
        /// fetches the location by the item's LocationId. Clearing selectedProcess means later
        /// resumes skip this until a new selection.
        /// </summary>
        async void RefreshSelectedControl()
        {
            try
            {
                if(selectedProcess != null)
                {
                    var repo = Mvx.Resolve<IDataRepository>();
                    if(mode == DisplayMode.Process)
                    {
                        // Same zero fallback as in OnSelection, so the fetched control is the
                        // top-level cell that holds the selection.
                        var parentControlId = (selectedProcess.Item.ParentControlId != 0 ? selectedProcess.Item.ParentControlId : selectedProcess.Item.ControlId);

                        // A null result leaves the cell as it was, but the checklist marks are
                        // still recomputed.
                        var control = await repo.GetControl(parentControlId, TypesList);
                        if(control != null)
                        {
                            (allControls.FirstOrDefault(x => (x as CellProcess).Item.ControlId == control.ControlId) as CellProcess).Update(control);
                        }

                        await CalculateMarkedRequiredChecklistByProcess();
                    }
                    else
                    {
                        // Location mode updates the whole location cell. Checklist marks are not
                        // recomputed here.
                        var location = await repo.GetLocation(selectedProcess.Item.LocationId, TypesList);
                        if(location != null)
                        {
                            (allControls.FirstOrDefault(x => (x as CellLocation).Item.LocationID == location.LocationID) as CellLocation).Update(location);
                        }
                    }
                    // Reached only when nothing threw. After an error the selection is kept, and
                    // the next resume retries it.
                    selectedProcess = null;
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
        #endregion
    }
}
