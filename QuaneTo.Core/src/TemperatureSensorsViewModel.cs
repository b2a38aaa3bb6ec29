/*
 * Drives a paged, filterable list of temperature sensors and keeps its filters, sort choice,
 * loaded rows and page number in the shared ViewState, so they survive suspend and re-creation of
 * the view model. OnCreate fills the object and location filter lists from State or from the
 * sensor repository. InitSensorSortFilter then builds the sort options and either starts the first
 * LoadData or restores earlier results. Each filter, sort or refresh change resets currentPage to
 * 1 and reloads, while LoadNextPageCommand advances the page and appends. Typing in FilterName
 * cancels any pending name search and starts a delayed one.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using QuaneTo.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace QuaneTo.Core
{
    /// <summary>
    /// Pairs a sort field and direction with the label shown for it; ToString returns that label,
    /// so a picker bound to these objects displays Name.
    /// </summary>
    public class SensorSortModel
    {
        public SensorSortExprType SensorSortExpr { get; set; }
        public SensorSortDirectionType SensorSortDirection { get; set; }
        public string Name { get; set; }

        public SensorSortModel(string name, SensorSortExprType sensorSortExpr, SensorSortDirectionType sensorSortDirection)
        {
            Name = name;
            SensorSortExpr = sensorSortExpr;
            SensorSortDirection = sensorSortDirection;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class TemperatureSensorsViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Rows requested per LoadData call; OnSearchByName also uses the same value as its delay
        /// in milliseconds, so changing it changes both.
        /// </summary>
        private const int pageSize = 1000;
        /// <summary>
        /// InitSensorSortFilter appends this arrow to the labels of ascending options, and
        /// DesSymbol to descending ones.
        /// </summary>
        private const string AscSymbol = "▼";
        private const string DesSymbol = "▲";

        private readonly ISensorRepository sensorRepository;
        private readonly ISettingsRepository settingsRepository;
        private readonly string appVersion;
        /// <summary>
        /// Parsed once in the constructor from the BleOrganizationID setting and passed to every
        /// repository call in this class.
        /// </summary>
        private readonly int organisationId;

        /// <summary>
        /// Replaced on each FilterName change after the previous one is cancelled. OnResume creates
        /// the first instance, and the FilterName setter relies on it existing.
        /// </summary>
        private CancellationTokenSource searchByNameCTS;

        private string filterName;
        public string FilterName
        {
            get
            {
                return this.filterName;
            }
            set
            {
                // Setting the same text again does nothing, so a pending search is neither
                // cancelled nor restarted.
                if (this.filterName != value)
                {
                    this.SetProperty(ref this.filterName, value);
                    // Cancelling the old token stops a search that is still waiting in its delay,
                    // so only the newest text leads to a load.
                    this.searchByNameCTS.Cancel();
                    this.searchByNameCTS = new CancellationTokenSource();
                    OnSearchByName(this.searchByNameCTS.Token);
                }
            }
        }

        /// <summary>
        /// The selection is stored in State rather than in a field, so it persists across instances
        /// of this view model.
        /// </summary>
        public QuaneTo.DataAccess.Object SelectedObjectFilter
        {
            get
            {
                return State.SelectedObjectFilter;
            }
            set
            {
                // Changes only when nothing was selected yet or the ObjectID differs; picking an
                // object with the same ObjectID is ignored and causes no reload. When a selection
                // exists, value.ObjectID is read, so value must be non-null then.
                if (State.SelectedObjectFilter == null || (State.SelectedObjectFilter != null && State.SelectedObjectFilter.ObjectID != value.ObjectID))
                {
                    State.SelectedObjectFilter = value;
                    RaisePropertyChanged(() => this.SelectedObjectFilter);

                    // Paging restarts on a filter change.
                    this.currentPage = 1;
                    // Closes the object picker, which also clears FilterIsSelecting, before the
                    // reload is queued.
                    ObjectFilterIsSelecting = false;
                    RunInAsync(() => this.LoadData());
                }
            }
        }

        private bool filterIsSelecting;
        /// <summary>
        /// Each of the three picker flags writes this in its setter, so it reflects whichever
        /// picker was toggled last.
        /// </summary>
        public bool FilterIsSelecting
		{
			get { return filterIsSelecting; }
			set
			{
				// Raises the change even when the value is the same, unlike the SetProperty-based
				// properties.
				filterIsSelecting = value;
				RaisePropertyChanged(() => this.FilterIsSelecting);
			}
		}

        private bool objectFilterIsSelecting;
        public bool ObjectFilterIsSelecting
		{
			get { return objectFilterIsSelecting; }
			set
			{
				objectFilterIsSelecting = value;
                FilterIsSelecting = value;
                RaisePropertyChanged(() => this.ObjectFilterIsSelecting);
			}
		}

        /// <summary>
        /// Backs the object picker; each assignment is mirrored into State, so a later OnCreate can
        /// reuse the list instead of fetching it again.
        /// </summary>
        private List<QuaneTo.DataAccess.Object> objectFilter;
        public List<QuaneTo.DataAccess.Object> ObjectFilter
        {
            get
            {
                return this.objectFilter;
            }

            set
            {
                SetProperty(ref this.objectFilter, value);
                State.ObjectFilter = value;
            }
        }

        public LocationFilterModel SelectedLocationFilter
        {
            get
            {
                return State.SelectedLocationFilter;
            }
            set
            {
                // Same rule as SelectedObjectFilter, compared by ID: a different location resets
                // paging to 1, closes the picker and reloads.
                if (State.SelectedLocationFilter == null || (State.SelectedLocationFilter != null && State.SelectedLocationFilter.ID != value.ID))
                {
                    State.SelectedLocationFilter = value;
                    RaisePropertyChanged(() => this.SelectedLocationFilter);

                    this.currentPage = 1;
                    LocationFilterIsSelecting = false;
                    RunInAsync(() => this.LoadData());
                }
            }
        }

        private bool locationFilterIsSelecting;
        public bool LocationFilterIsSelecting
		{
			get { return locationFilterIsSelecting; }
			set
			{
				locationFilterIsSelecting = value;
                FilterIsSelecting = value;
                RaisePropertyChanged(() => this.LocationFilterIsSelecting);
			}
		}

        private List<LocationFilterModel> locationFilter;
        /// <summary>
        /// Mirrored into State like ObjectFilter, so OnCreate skips LoadLocationFilter when this is
        /// already cached.
        /// </summary>
        public List<LocationFilterModel> LocationFilter
        {
            get
            {
                return this.locationFilter;
            }
            set
            {
                SetProperty(ref this.locationFilter, value);
                State.LocationFilter = value;
            }
        }

        /// <summary>
        /// The sort choice lives in State; InitSensorSortFilter treats a non-null value there as
        /// the sign that earlier results can be restored.
        /// </summary>
        public SensorSortModel SelectedSortFilter
        {
            get
            {
                return State.SelectedSensorsSortFilter;
            }
            set
            {
                // Reloads when nothing was selected or when either the direction or the field
                // differs; options are compared by those two values, not by reference or label.
                if (State.SelectedSensorsSortFilter == null || (State.SelectedSensorsSortFilter != null && 
                    (State.SelectedSensorsSortFilter.SensorSortDirection != value.SensorSortDirection || State.SelectedSensorsSortFilter.SensorSortExpr != value.SensorSortExpr)))
                {
                    State.SelectedSensorsSortFilter = value;
                    RaisePropertyChanged(() => this.SelectedSortFilter);

                    this.currentPage = 1;
                    SortFilterIsSelecting = false;
                    RunInAsync(() => this.LoadData());
                }
            }
        }

        private bool sortFilterIsSelecting;
        public bool SortFilterIsSelecting
		{
			get { return sortFilterIsSelecting; }
			set
			{
				sortFilterIsSelecting = value;
                FilterIsSelecting = value;
                RaisePropertyChanged(() => this.SortFilterIsSelecting);
			}
		}

        /// <summary>
        /// Unlike the object and location lists, this is not mirrored into State;
        /// InitSensorSortFilter rebuilds it on every OnCreate.
        /// </summary>
        private List<SensorSortModel> sortFilter;
        public List<SensorSortModel> SortFilter
        {
            get
            {
                return this.sortFilter;
            }
            set
            {
                SetProperty(ref this.sortFilter, value);
            }
        }

        private ObservableCollection<TemperatureSensor> content;
        /// <summary>
        /// Assignments are mirrored to State.TemperatureSensors, and since State holds the same
        /// instance, items that LoadData adds to it also show up there.
        /// </summary>
        public ObservableCollection<TemperatureSensor> Content
        {
            get
            {
                return this.content;
            }
            set
            {
                SetProperty(ref this.content, value);
                State.TemperatureSensors = value;
            }
        }

        private bool hasNextPage;
        /// <summary>
        /// Copied from each non-empty response in LoadData; an empty response leaves the previous
        /// value.
        /// </summary>
        public bool HasNextPage
        {
            get
            {
                return this.hasNextPage;
            }
            set
            {
                SetProperty(ref this.hasNextPage, value);
            }
        }

        private bool isRefreshingSensors;
        public bool IsRefreshingSensors
        {
            get
            {
                return this.isRefreshingSensors;
            }
            set
            {
                this.isRefreshingSensors = value;
                RaisePropertyChanged(() => this.IsRefreshingSensors);
            }
        }

        private MvxCommand refreshSensorsCommand;
        public MvxCommand RefreshSensorsCommand
        {
            get
            {
                // Created once and reused. It clears the refresh flag at once, then restarts
                // loading from page 1 in the background.
                this.refreshSensorsCommand = this.refreshSensorsCommand ?? new MvxCommand(() =>
                {
                    IsRefreshingSensors = false;

                    this.currentPage = 1;
                    RunInAsync(() => this.LoadData());
                });
                return this.refreshSensorsCommand;
            }
        }

        MvxCommand<TemperatureSensor> sensorSelectedCommand;
        public MvxCommand<TemperatureSensor> SensorSelectedCommand
        {
            get
            {
                // Created once and reused; the selected sensor is passed to OnSensorSelected.
                this.sensorSelectedCommand = this.sensorSelectedCommand ?? new MvxCommand<TemperatureSensor>(this.OnSensorSelected);
                return this.sensorSelectedCommand;
            }
        }

        MvxCommand loadNextPageCommand;
        public MvxCommand LoadNextPageCommand
        {
            get
            {
                // Created once and reused; each execution loads one more page through
                // OnNextPageLoad.
                this.loadNextPageCommand = this.loadNextPageCommand ?? new MvxCommand(this.OnNextPageLoad);
                return this.loadNextPageCommand;
            }
        }

        /// <summary>
        /// One-based page passed to GetCurrentTemperatures: 1 means LoadData replaces Content, and
        /// higher values mean it appends.
        /// </summary>
        private int currentPage = 1;

        public TemperatureSensorsViewModel(ISensorRepository sensorRepository, ISettingsRepository settingsRepository) : base(false)
        {
            this.sensorRepository = sensorRepository;
            this.settingsRepository = settingsRepository;

            this.appVersion = GetAppVersion();
            // int.Parse throws unless the stored setting is a whole number, so construction fails
            // without a usable organisation ID.
            this.organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.BleOrganizationID.ToString()));
        }

        /// <summary>
        /// Uses cached filter lists when State has them and otherwise fetches them in the
        /// background; the sort setup runs last and either starts the first load or restores the
        /// cached rows.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            if (State.ObjectFilter == null)
            {
                RunInAsync(this.LoadObjectFilter);
            }
            else 
            {
                ObjectFilter = State.ObjectFilter;
            }

            if (State.LocationFilter == null)
            {
                RunInAsync(this.LoadLocationFilter);
            }
            else 
            {
                LocationFilter = State.LocationFilter;
            }

            InitSensorSortFilter();
        }

        public override void OnResume()
        {
            base.OnResume();
            // A fresh token source on each resume gives the FilterName setter a live token to
            // cancel.
            this.searchByNameCTS = new CancellationTokenSource();
        }

        public override void OnSuspend()
        {
            // Saves the page before the base suspend, so InitSensorSortFilter can restore it
            // together with the cached Content.
            State.TemperatureSensorsPage = currentPage;
            base.OnSuspend();
        }

        /// <summary>
        /// Builds four options in this order: display name ascending, display name descending,
        /// device ID ascending, device ID descending. With no sort in State, selecting index 0 goes
        /// through the SelectedSortFilter setter, which resets the page and starts LoadData.
        /// Otherwise the rows, page and filter lists saved in State are restored without a request.
        /// </summary>
        private void InitSensorSortFilter()
        {
            var temp = new List<SensorSortModel>();
            temp.Add(new SensorSortModel($"{Translate.GetText("DisplayName")} {AscSymbol}",
                                         SensorSortExprType.DisplayName,
                                         SensorSortDirectionType.ASC));
            temp.Add(new SensorSortModel($"{Translate.GetText("DisplayName")} {DesSymbol}",
                                         SensorSortExprType.DisplayName,
                                         SensorSortDirectionType.DESC));

            temp.Add(new SensorSortModel($"{Translate.GetText("SensorDeviceID")} {AscSymbol}",
                                         SensorSortExprType.SensorDeviceID,
                                         SensorSortDirectionType.ASC));
            temp.Add(new SensorSortModel($"{Translate.GetText("SensorDeviceID")} {DesSymbol}",
                                          SensorSortExprType.SensorDeviceID,
                                         SensorSortDirectionType.DESC));
            SortFilter = temp;
            if (SelectedSortFilter == null)
            {
                SelectedSortFilter = SortFilter[0];
            }
            else 
            {
                Content = State.TemperatureSensors;
                currentPage = State.TemperatureSensorsPage;
                LocationFilter = State.LocationFilter;
                ObjectFilter = State.ObjectFilter;
            }
        }

        /// <summary>
        /// Fetches the objects and, when the list is non-empty, inserts a blank Object at index 0;
        /// for example, three objects become four entries with the blank one first. A null or empty
        /// response leaves ObjectFilter as it was.
        /// </summary>
        private async Task LoadObjectFilter()
        {
            try
            {
                var responseModel = await this.sensorRepository.GetObjects(appVersion, organisationId, false);
                if (responseModel != null && responseModel.Count > 0)
                {
                    responseModel.Insert(0, new QuaneTo.DataAccess.Object());
                    ObjectFilter = responseModel;
                }
            }
            catch (Exception ex)
            {
                // Errors go to the shared ExceptionHandler instead of escaping the background
                // task.
                this.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadObjectFilter for locations, with a blank
        /// LocationFilterModel inserted at index 0.
        /// </summary>
        private async Task LoadLocationFilter()
        {
            try
            {
                var responseModel =  await this.sensorRepository.GetLocations(appVersion, organisationId, false);
                if (responseModel != null && responseModel.Count > 0)
                {
                    responseModel.Insert(0, new LocationFilterModel());
                    LocationFilter = responseModel;
                }
            }
            catch (Exception ex)
            {
                this.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Requests page currentPage with the current location ID, object ID, name text and sort,
        /// and shows the progress view on the main thread while it runs. A null location or object
        /// selection sends a null ID. SelectedSortFilter is dereferenced directly, so a sort must
        /// be chosen before loading.
        /// </summary>
        private async Task LoadData()
        {
            this.RunOnMainThread(() => ProgressView.Show());
            try
            {
                // Callers set currentPage before loading. Pages after the first are appended below.
                var responseModel = await this.sensorRepository.GetCurrentTemperatures(appVersion, organisationId, SelectedLocationFilter?.ID,
                                                                                       SelectedObjectFilter?.ObjectID, filterName,
                                                                                       false, currentPage, pageSize,
                                                                                       SelectedSortFilter.SensorSortDirection, 
                                                                                       SelectedSortFilter.SensorSortExpr);
                // A response counts as data when either Results or TemperaturesList is non-empty.
                if (responseModel != null && ((responseModel.Results != null && responseModel.Results.Any()) || 
                                              (responseModel.TemperaturesList != null && responseModel.TemperaturesList.Any())))

                {
                    this.HasNextPage = responseModel.HasNextPage;

                    // Results is used whenever it is non-null; TemperaturesList is used only when
                    // Results is null.
                    var finalResult = responseModel.Results ?? responseModel.TemperaturesList;
                    // Page 1 replaces the collection through Content, so State is updated too;
                    // later pages add items to the existing instance one by one and then raise
                    // Content so bindings refresh.
                    if (currentPage == 1)
                    {
                        Content = new ObservableCollection<TemperatureSensor>(TemperatureSensor.MapList(finalResult));
                    }
                    else
                    {
                        foreach (var item in TemperatureSensor.MapList(finalResult))
                        {
                            Content.Add(item);
                        }
                        RaisePropertyChanged(() => Content);
                    }
                }
                else
                {
                    // An empty result clears the list only on page 1 and only when rows were
                    // shown; an empty later page keeps the loaded rows and the previous
                    // HasNextPage.
                    if (content != null && content.Count > 0 && currentPage == 1)
                    {
                        Content = null;
                        RaisePropertyChanged(() => Content);
                    }
                }
            }
            catch (Exception ex)
            {
                // A TaskCanceledException is swallowed silently; every other error goes to
                // ExceptionHandler.
                if (!(ex is TaskCanceledException))
                {
                    this.ExceptionHandler(ex);
                }
            }
            // Runs after both success and a caught error, so the progress view is hidden either
            // way.
            this.RunOnMainThread(() => ProgressView.Hide());
        }

        private void OnSensorSelected(TemperatureSensor selected)
        {
            try
            {
                // Opens the detail view with the sensor's SensorDeviceID; .Value throws if that ID
                // is null, and the catch passes the error to ExceptionHandler.
                this.GalnolioShowViewModel<TemperatureSensorDetailsViewModel>(new ParameterModel<long>(selected.Item.SensorDeviceID.Value));

            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Advances the page, then starts three background tasks: both filter lists are fetched
        /// again and LoadData appends the next page. None of them waits for the others, so they can
        /// finish in any order.
        /// </summary>
        private void OnNextPageLoad()
        {
            currentPage++;
            RunInAsync(this.LoadObjectFilter);
            RunInAsync(this.LoadLocationFilter);
            RunInAsync(this.LoadData);
        }

        void OnSearchByName(CancellationToken cancellationToken)
        {
            try
            {
                // The search is debounced by waiting pageSize milliseconds before loading. The
                // token cancels a search still waiting on its delay, and exceptions inside the
                // task never reach this catch block.
                Task.Run(async () =>
                {
                    await Task.Delay(pageSize, cancellationToken);
                    // Paging is reset only after the delay has passed, so a search cancelled
                    // during its delay leaves currentPage untouched.
                    currentPage = 1;
                    await LoadData();
                }, cancellationToken);
            }
            catch (Exception ex)
            {
                if (!(ex is TaskCanceledException))
                {
                    ExceptionHandler(ex);
                }
            }
        }
    }

    /// <summary>
    /// Holds data passed between screens and kept across view model instances; apart from the Clear
    /// methods, which reset groups of members, it has no logic.
    /// </summary>
    public class ViewState
    {
        #region transaction statuses

        public Dictionary<string, string> TradeItemElements;
        public Dictionary<string, string> QuickIssueElements;
        public List<Dictionary<string, string>> TradeItemElementsList;

        #endregion
        public List<string> TypesList { get; set; }

        public List<TradeItemResponse> TradeItemsAutoComplete;

        public IPurchaseOrder PurchaseOrderModelToUpdate { get; set; }

        public bool? QuestionAnswer { get; set; }

        public IDespatchAdvice DespatchAdviceModelToUpdate { get; set; }

        public BrandingModel Branding { get; set; }

        public ProjectBaseViewModel CurrentViewModel { get; set; }

        public List<Temporary> TemporariesToSave { get; set; }

        public List<CellMedia> MediaElelmentsList { get; set; }

        public CellMedia SelectedMediaElement { get; set; }

        public bool IsSyncInProgress { get; set; }

        public bool IsRefreshDataInProgress { get; set; }

        public EventItem SelectedEvent { get; set; }

        public List<EventItem> SelectedGroupedEventItems { get; set; }

        public List<EventItem> AllEvents { get; set; }

        public List<QuaneTo.DataAccess.Event> HighlightedEvents { get; set; }
        
        public ChatIssueType SelectedChatIssueType { get; set; }

        public List<ChatIssue> ChatIssues { get; set; }

        public ChatIssue SelectedChatIssue { get; set; }

        public List<ChatMessageStatusResponse> ChatStatuses { get; set; }

        public List<ChatGroup> ChatGroups { get; set; }

        public int OpenIssues { get; set; }

        public string ChatSearchText { get; set; }

        public bool IsBackFromGridView { get; set; }

        public string PurchaseOrderConfirmed { get; set; }

        public string PurchaseOrderSeleted { get; set; }

        public bool NavigateBackToPurchaseOrders { get; set; }

        public bool NavigateBackToDispatchAdvice { get; set; }
        //Temperature Sensors
        public SensorSortModel SelectedSensorsSortFilter { get; set; }

        /// <summary>
        /// TemperatureSensorsViewModel writes these filter lists and selections; a null list makes
        /// its OnCreate fetch that list again.
        /// </summary>
        public List<QuaneTo.DataAccess.Object> ObjectFilter { get; set; }

        public QuaneTo.DataAccess.Object SelectedObjectFilter { get; set; }

        public List<LocationFilterModel> LocationFilter { get; set; }

        public LocationFilterModel SelectedLocationFilter { get; set; }

        public ObservableCollection<TemperatureSensor> TemperatureSensors { get; set; }

        /// <summary>
        /// The page last saved by TemperatureSensorsViewModel.OnSuspend; ClearAll resets it to 1,
        /// while ClearSensors leaves it unchanged.
        /// </summary>
        public int TemperatureSensorsPage { get; set; }

        public List<CurrentSensorTemperaturesData> StoredTemperatureData { get; set; }

        public string CurrentTemperature { get; set; }

        public string BleSensorId { get; set; }

        //Advanced Scanner
        public AdvancedScannerResult AdvancedScannerResult { get; set; }
        public CellQrcodeBarcodeCategory QrcodeBarcodeCategoryToFill { get; set; }
        public bool IsPremiumScannerEnabled { get; set; }
        public bool IsMatrixPremiumScannerEnabled { get; set; }
        public ScannerInfo ScannerInfoToEdit { get; set; }
        public List<ScannerCategory> PremiumScannerCategories { get; set; }
        public List<ScannerInfoDetail> IgnoredScannerInfo { get; internal set; }
        public Temporary ScannerTemporaryForQuickTransaction { get; set; }
        public QuestionDetails ScannerQuestionForQuickTransaction { get; set; }
        public PurchaseOrderReportModel PurchaseOrderReport { get; set; }
        public ScannerType ScannerTriggerType { get; set; }

        public AuditModel SelectedAudit { get; set; }

        public bool AuditListNeedsRefresh { get; set; }

        public bool IsAuditSyncInProgress { get; set; }
        public List<AuditScannerItem> InventoryScannedItems;

        //Activities
        public Activity SelectedActivity { get; set; }
        public List<ChatMessageResponse> ActivityIssues { get; set; }
        public List<ActivityUser> ActivityUsers { get; set; }

        public bool GoBackOnMainView { get; set; }

        public void ClearActivity()
        {
            SelectedActivity = null;
            ActivityIssues = null;
            ActivityUsers = null;
        }

        public void ClearEvents()
        {
            SelectedEvent = null;
            SelectedGroupedEventItems = null;
        }

        /// <summary>
        /// Resets the sensor screen's cached filters, sort and rows, so the next OnCreate fetches
        /// the filter lists again and, with no sort selected, starts a fresh load.
        /// </summary>
        public void ClearSensors()
        {
            SelectedSensorsSortFilter = null;
            ObjectFilter = null;
            SelectedObjectFilter = null;
            LocationFilter = null;
            SelectedLocationFilter = null;
            TemperatureSensors = null;
        }

        public void ClearChat()
        {
            SelectedChatIssueType = null;
            ChatIssues = null;
            SelectedChatIssue = null;
            ChatStatuses = null;
            ChatGroups = null;
            OpenIssues = 0;
            ChatSearchText = null;
        }

        public void ClearTradeItems()
        {
            TradeItemElements = null;
            QuickIssueElements = null;
            TradeItemElementsList = null;
            AdvancedScannerResult = null;
            PurchaseOrderReport = null;
            PurchaseOrderModelToUpdate = null;
            TradeItemsAutoComplete = null;
            PurchaseOrderConfirmed = null;
            PurchaseOrderSeleted = null;
            DespatchAdviceModelToUpdate = null;
        }

        /// <summary>
        /// Resets most members to null, false or 1; members not listed here, such as OpenIssues,
        /// CurrentViewModel and Branding, keep their values.
        /// </summary>
        public void ClearAll()
        {
            TypesList = null;
            MediaElelmentsList = null;
            SelectedMediaElement = null;
            IsSyncInProgress = false;
            IsRefreshDataInProgress = false;
            SelectedEvent = null;
            SelectedGroupedEventItems = null;
            AllEvents = null;
            SelectedChatIssueType = null;
            ChatIssues = null;
            SelectedChatIssue = null;
            IsBackFromGridView = false;
            //temperature sensors
            SelectedSensorsSortFilter = null;
            ObjectFilter = null;
            SelectedObjectFilter = null;
            LocationFilter = null;
            SelectedLocationFilter = null;
            TemperatureSensors = null;
            TemperatureSensorsPage = 1;

            AdvancedScannerResult = null;
            QrcodeBarcodeCategoryToFill = null;
            ChatStatuses = null;
            ChatGroups = null;
            TradeItemElements = null;
            QuickIssueElements = null;
            TradeItemElementsList = null;
            IsPremiumScannerEnabled = false;
            IsMatrixPremiumScannerEnabled = false;
            PremiumScannerCategories = null;
            IgnoredScannerInfo = null;
            ChatSearchText = null;
            GoBackOnMainView = false;
            ScannerTemporaryForQuickTransaction = null;
            ScannerQuestionForQuickTransaction = null;
            PurchaseOrderReport = null;
            PurchaseOrderModelToUpdate = null;
            TradeItemsAutoComplete = null;
            TemporariesToSave = null;
            PurchaseOrderConfirmed = null;
            HighlightedEvents = null;
            PurchaseOrderSeleted = null;
            NavigateBackToPurchaseOrders = false;
            NavigateBackToDispatchAdvice = false;
            SelectedAudit = null;
            IsAuditSyncInProgress = false;
            SelectedActivity = null;
            ActivityIssues = null;
            ActivityUsers = null;
        }
    }
}
