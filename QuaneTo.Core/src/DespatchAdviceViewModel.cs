using System;
using MvvmCross.Core.ViewModels;
using Galnolio.MvvmCross.Core;
using System.Collections.ObjectModel;
using MvvmCross.Platform;
using QuaneTo.DataAccess;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using QuaneTo.Core.Utils;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public partial class DespatchAdviceViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Number of groups requested per page from desadvRepository.GetAll. A page that returns
        /// exactly this many groups turns on HasNextPage, and UpdateData multiplies it by the
        /// number of loaded pages to refetch every visible row at once.
        /// </summary>
        private const int PAGE_SIZE = 20;
        /// <summary>
        /// Milliseconds that OnSearch waits after a text change before reloading.
        /// RefreshPurchaseOrdersCommand also uses it as the pause before showing its confirmation.
        /// </summary>
        private const int SEARCH_DELAY = 500;

        /// <summary>
        /// Filled in OnCreate from the stored organisation. It stays 0 when there is none, and that
        /// 0 is then passed to the warehouse lookup, to every GetAll query and to
        /// MarkDespatchAdviceAsReceived.
        /// </summary>
        private int organizationId = 0;
        /// <summary>
        /// Index of the next page to request. LoadData reads it under loadingSemaphore and then
        /// increments it. Each reload sets it back to 0 before queuing LoadData, and UpdateData
        /// reads it as the count of pages already loaded.
        /// </summary>
        private int currentLoadedPage = 0;
        /// <summary>
        /// External id of the warehouse, as a string. Init sets it when a value is passed in, and
        /// OnCreate sets it when a warehouse is stored for the organisation. Configs compare their
        /// numeric Warehouse against it by string, and it is passed to every query.
        /// </summary>
        private string warehouse = null;
        /// <summary>
        /// Location of the selected warehouse. When it is 0, a question at any location counts as a
        /// match in every question lookup. Otherwise only questions whose LocalizationId equals it
        /// are used.
        /// </summary>
        private long warehouseLocationId = 0;
        /// <summary>
        /// Token source for the pending delayed search. OnSearch cancels and replaces it under
        /// lockSearchObject, so a newer edit stops an older search from reloading.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Backing store for the bound list. LoadData appends to this field on the main thread, so
        /// once the DespatchAdviceList property has replaced it, new rows go into the new
        /// collection.
        /// </summary>
        private ObservableCollection<DespatchAdviceModel> despatchAdviceList = new ObservableCollection<DespatchAdviceModel>();

        /// <summary>
        /// One-slot lock taken by LoadData and by SendTransaction. A page query and an automatic
        /// transaction therefore do not run at the same time, and each SendTransaction call takes
        /// it separately.
        /// </summary>
        private Semaphore loadingSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// One-slot lock used only by OnSync, so synchronisation runs are queued one after another
        /// without blocking page loads.
        /// </summary>
        private Semaphore transactionSemaphore = new Semaphore(1, 1);

        /// <summary>
        /// These four config lists are filled once by LoadConfigs, on the first LoadData. They stay
        /// null until then, or if an earlier repository call in LoadConfigs throws. Each config
        /// exposes a LoqIdEditableModel that carries a Warehouse, the question keys, Editable and a
        /// preset Answer.
        /// </summary>
        private List<Config> goodsReceiptCreationConfigs = null;
        private List<Config> confirmDespatchAdviceConfigs = null;
        private List<Config> issueCreationConfigs = null;
        private List<Config> filterOutConfigs = null;
        /// <summary>
        /// Header and detail data-line settings. They are passed unchanged to every
        /// DespatchAdviceModel that LoadData builds.
        /// </summary>
        private PODataLines headerDataLinesConfig;
        private PODataLines detailDataLinesConfig;
        /// <summary>
        /// Scanner preference loaded with the configs. When a scan carries both SSCC and GTIN, GTIN
        /// or SSCC chooses the search key without asking. A null value makes the handler ask the
        /// user.
        /// </summary>
        private ScannerType? defaultScannerType;

        /// <summary>
        /// Set by Init. Full enables the row action flags in LoadData. Any mode other than Inspect
        /// turns on search, scanner, sort and filter. SearchAndSelect starts on the "Today" filter
        /// and is passed to each row model.
        /// </summary>
        private PurchaseOrderOperationType purchaseOrderOperationType;

        /// <summary>
        /// Set just before the question screen is opened from a row action. The next OnResume
        /// clears it and refreshes the visible rows with UpdateData, instead of reloading from page
        /// 0.
        /// </summary>
        private bool needsPurchaseOrderListUpdate = false;
        /// <summary>
        /// Marks that the current search text came from an SSCC scan. The next LoadData reads it to
        /// decide whether to offer the whole shipment and then clears it.
        /// </summary>
        private bool isSSCCScanned = false;
        /// <summary>
        /// Key of the last group offered through the full-shipment prompt. A later SSCC scan that
        /// resolves to the same key does not prompt again.
        /// </summary>
        private string selectedShipmentFromSSCCScan = null;

        /// <summary>
        /// Replacing the collection raises a property change so the view rebinds. Reloads replace
        /// it with an empty collection rather than clearing it.
        /// </summary>
        public ObservableCollection<DespatchAdviceModel> DespatchAdviceList
        {
            get => despatchAdviceList;
            set => SetProperty(ref despatchAdviceList, value);
        }
        /// <summary>
        /// Shown as an environment label. Example: when the selected API is API1 the label is
        /// empty. Any other ApiType is shown by its enum name, and a lookup error also yields an
        /// empty string.
        /// </summary>
        public string EnvironmentInfo
        {
            get
            {
                try
                {
                    var selectedApi = organizationRepository.GetSelectedApi();
                    if (selectedApi != ApiType.API1)
                    {
                        return selectedApi.ToString();
                    }
                    return string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Controling search bar visibility
        /// </summary>
        /// <value><c>true</c> if is search; otherwise, <c>false</c>.</value>
        public bool IsSearch
        {
            get => isSearch;
            set => SetProperty(ref isSearch, value);
        }

        /// <summary>
        /// Controling barcode scanner visibility
        /// </summary>
        /// <value><c>true</c> if is scanner; otherwise, <c>false</c>.</value>
        public bool IsScanner
        {
            get => isScanner;
            set => SetProperty(ref isScanner, value);
        }

        /// <summary>
        /// Controling filter visibility
        /// </summary>
        /// <value><c>true</c> if is filter; otherwise, <c>false</c>.</value>
        public bool IsFilter
        {
            get => isFilter;
            set => SetProperty(ref isFilter, value);
        }

        /// <summary>
        /// Controling sort visibility
        /// </summary>
        /// <value><c>true</c> if is sort; otherwise, <c>false</c>.</value>
        public bool IsSort
        {
            get => isSort;
            set => SetProperty(ref isSort, value);
        }

        /// <summary>
        /// Controling wether search bar is opened when view is shown
        /// </summary>
        /// <value><c>true</c> if is search open; otherwise, <c>false</c>.</value>
        public bool IsSearchOpen
        {
            get => isSearchOpen;
            set => SetProperty(ref isSearchOpen, value);
        }

        /// <summary>
        /// Determines wheter there are more despatch advices in database
        /// </summary>
        /// <value><c>true</c> if has next page; otherwise, <c>false</c>.</value>
        public bool HasNextPage
        {
            // LoadData sets this to false before each query. It becomes true again only when the
            // page comes back full.
            get => hasNextPage;
            set => SetProperty(ref hasNextPage, value);
        }


        /// <summary>
        /// Determines wheter sort or status type is being selected
        /// </summary>
        /// <value><c>true</c> if is selecting; otherwise, <c>false</c>.</value>
        public bool IsSelecting => IsSortSelecting || IsStatusTypeSelecting;

        /// <summary>
        /// IsSelecting is computed from this flag and IsStatusTypeSelecting, so each setter also
        /// raises IsSelecting for bindings that watch the combined value.
        /// </summary>
        public bool IsSortSelecting
        {
            get => isSortSelecting;
            set
            {
                SetProperty(ref isSortSelecting, value);
                RaisePropertyChanged(() => IsSelecting);
            }
        }

        public bool IsStatusTypeSelecting
        {
            get => isStatusTypeSelecting;
            set
            {
                SetProperty(ref isStatusTypeSelecting, value);
                RaisePropertyChanged(() => IsSelecting);
            }
        }

        /// <summary>
        /// Value from searchbar
        /// </summary>
        /// <value>The search text.</value>
        public string SearchText
        {
            get => searchText;
            set
            {
                bool ignoreSearchDelay = false;
                // The debounce is skipped when typing cannot be the cause. That means the first
                // value of 2 or more characters into an empty box, or a change of more than one
                // character (a paste, a scan, or a clear). For example, going from "AB" to "ABCD"
                // searches at once.
                if((string.IsNullOrEmpty(searchText) && !string.IsNullOrEmpty(value) && value.Length > 1) 
                    || searchText != null && value != null && Math.Abs(value.Length - searchText.Length) > 1){
                        ignoreSearchDelay = true;
                }
                //needs setter so that the view can observe it.
                SetProperty(ref searchText, value);
                // Every assignment starts OnSearch, including one that leaves the text unchanged
                // and those made by the scanner handler or the shipment prompt. OnSearch's
                // cancellation merges rapid edits into one reload.
                RunInAsync(() => OnSearch(false, ignoreSearchDelay));
            }
        }

        /// <summary>
        /// These are the search terms passed to every GetAll call. Saved filters come first,
        /// followed by the live text. Example: filters "A" and "!42" with the text "B" give ["A",
        /// "!42", "B"], while the text "A" would give only ["A", "!42"].
        /// </summary>
        public List<string> SearchList
        {
            get
            {
                var list = new List<string>();

                if(SearchFilters.Any()){
                    foreach (var sugestion in SearchFilters)
                    {
                        list.Add(sugestion.Text);
                    }
                }

                // The live search text counts as an extra term, unless it duplicates a saved
                // filter.
                if (!string.IsNullOrEmpty(searchText) && !list.Any(x => x == searchText)) {
                    list.Add(searchText);
                }

                return list;
            } 
        }

        /// <summary>
        /// All sort types used inside ListView of Sort PCL
        /// </summary>
        /// <value>The sort type list.</value>
        public List<DespatchAdviceSortModel> SortTypeList
        {
            get => sortTypeList;
            set => SetProperty(ref sortTypeList, value);
        }

        /// <summary>
        /// Searching and ordering data based on selected type
        /// </summary>
        public DespatchAdviceSortModel SelectedSortType
        {
            set
            {
                // The first assignment only initialises the value. Later changes to a different
                // value reset paging, reload and persist the choice.
                if (selectedSortType == null)
                {
                    SetProperty(ref selectedSortType, value);
                }
                else if (value != selectedSortType)
                {
                    currentLoadedPage = 0;
                    SetProperty(ref selectedSortType, value);
                    DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
                    RunInAsync(LoadData);
                    // The choice is saved as the integer value of the sort enum, which OnCreate
                    // parses back on the next start.
                    settingsRepository.SaveSettings(SettingsKeys.DespatchAdvicesSortType.ToString(), ((int)selectedSortType.SortType).ToString());
                }

                // The sort picker is closed on every assignment, including the first one and a
                // repeat of the current choice.
                IsSortSelecting = false;
            }
            get => selectedSortType;
        }

        /// <summary>
        /// All filter types used inside ListView of Filter PCL
        /// </summary>
        /// <value>The filter type list.</value>
        public List<PurchaseOrderFilterModel> FilterTypeList
        {
            get => filterTypeList;
            set => SetProperty(ref filterTypeList, value);
        }

        /// <summary>
        /// Searching and ordering data based on selected type
        /// </summary>
        public PurchaseOrderFilterModel SelectedFilterType
        {
            // This uses the same first-assignment rule as the sort setter, but the choice is not
            // saved and no picker flag is cleared. OnCreate sets the backing field directly, so
            // the first value set here by a user or by LoadData's "Today" fallback already counts
            // as a change.
            set
            {
                if (selectedFilterType == null)
                {
                    SetProperty(ref selectedFilterType, value);
                }
                else if (value != selectedFilterType)
                {
                    currentLoadedPage = 0;
                    SetProperty(ref selectedFilterType, value);
                    DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
                    RunInAsync(LoadData);
                }
            }
            get => selectedFilterType;
        }

        /// <summary>
        /// Saved search terms, shown as chips. A term of the form "!id" hides that item. Handlers
        /// change the collection in place and raise the change by hand.
        /// </summary>
        public ObservableCollection<CellSugestion> SearchFilters { get; set; } = new ObservableCollection<CellSugestion>();

        public List<OrderStatusTypeModel> StatusTypeList
        {
            get => statusTypeList;
            set => SetProperty(ref statusTypeList, value);
        }
        public OrderStatusTypeModel SelectedStatusType
        {
            set
            {
                // Like the sort setter, a first assignment only stores the value. A later,
                // different value resets paging, reloads and saves the status enum as an integer.
                if (selectedStatusType == null)
                {
                    SetProperty(ref selectedStatusType, value);
                }
                else if (value != selectedStatusType)
                {
                    currentLoadedPage = 0;
                    SetProperty(ref selectedStatusType, value);
                    DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
                    RunInAsync(LoadData);
                    settingsRepository.SaveSettings(SettingsKeys.DespatchAdvicesStatusFilterType.ToString(), ((int)selectedStatusType.StatusType).ToString());
                }

                // The status picker is closed on every assignment.
                IsStatusTypeSelecting = false;
            }
            get => selectedStatusType;
        }

        /// <summary>
        /// A change is raised on every set, even when the value is the same, which lets
        /// RefreshPurchaseOrdersCommand stop the spinner reliably.
        /// </summary>
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Stores the three injected services. The temporary repository and device id are used by
        /// SendTransaction, and the scanner is used by OnBarCode.
        /// </summary>
        public DespatchAdviceViewModel(ITemporaryRepository temporaryRepository, IDeviceInformation deviceInformation, IScanner scanner) : base(true)
        {
            this.temporaryRepository = temporaryRepository;
            this.deviceInformation = deviceInformation;
            this.scanner = scanner;
        }

        /// <summary>
        /// The set-up runs in this order: organisation, warehouse, message subscriptions, restored
        /// sort and status, initial filter, then the first load. Because the method is async void,
        /// the caller does not wait for it, and the first load is queued only at the end.
        /// </summary>
        public override async void OnCreate()
        {
            base.OnCreate();

            //get selected organization
            var organization = await organizationRepository.GetOrganization();
            // Without an organisation, organizationId stays 0 and every later query uses 0.
            if (organization != null)
            {
                organizationId = (int)organization.OrganisationId;
            }

            //get warehouse
            var selectedWarehouse = dataRepository.GetWarehouse(organizationId);
            if (selectedWarehouse != null)
            {
                warehouse = selectedWarehouse.ExternalId;
                warehouseLocationId = selectedWarehouse.LocationId;
            }


            //Messages
            if (loadNexPageMessageMessageToken != null && Messenger.HasSubscriptionsFor<LoadNextPurchasOrdersPageMessage>())
            {
                Messenger.Unsubscribe<LoadNextPurchasOrdersPageMessage>(loadNexPageMessageMessageToken);
            }
            // A next-page message continues paging from currentLoadedPage. This subscription is
            // made without MvxReference.Strong, unlike the ones below.
            loadNexPageMessageMessageToken = Messenger.Subscribe<LoadNextPurchasOrdersPageMessage>((message) =>
            {
                RunInAsync(LoadData);
            });

            if (issueCreationMessageToken != null && Messenger.HasSubscriptionsFor<IssueCreationMessage>())
            {
                Messenger.Unsubscribe<IssueCreationMessage>(issueCreationMessageToken);
            }
            // Row actions reach the view model through messages, and each handler runs through
            // RunInAsync. A strong reference keeps the handler registered with the messenger until
            // OnBack removes it.
            issueCreationMessageToken = Messenger.Subscribe<IssueCreationMessage>((message) =>
            {
                RunInAsync(async () => await OnIssueCreation(message.DespatchAdvice));
            }, MvxReference.Strong);

            if (goodsReceiptCreationMessageToken != null && Messenger.HasSubscriptionsFor<GoodsReceiptCreationMessage>())
            {
                Messenger.Unsubscribe<GoodsReceiptCreationMessage>(goodsReceiptCreationMessageToken);
            }
            goodsReceiptCreationMessageToken = Messenger.Subscribe<GoodsReceiptCreationMessage>((message) =>
            {
                RunInAsync(async () => await OnGoodsReceiptCreation(message.DespatchAdvice));
            }, MvxReference.Strong);

            if (confirmOrderLineMessageToken != null && Messenger.HasSubscriptionsFor<ConfirmOrderLineMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderLineMessage>(confirmOrderLineMessageToken);
            }
            confirmOrderLineMessageToken = Messenger.Subscribe<ConfirmOrderLineMessage>((message) =>
            {
                RunInAsync(async () => await OnConfirmOrderLine(message.DespatchAdvice));
            }, MvxReference.Strong);

            if (confirmOrderMessageToken != null && Messenger.HasSubscriptionsFor<ConfirmOrderMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderMessage>(confirmOrderMessageToken);
            }
            confirmOrderMessageToken = Messenger.Subscribe<ConfirmOrderMessage>((message) =>
            {
                RunInAsync(async () => await OnConfirmOrder(message.DespatchAdviceHeader, message.DespatchAdvices));
            }, MvxReference.Strong);

            if (selectOrderMessageToken != null && Messenger.HasSubscriptionsFor<SelectOrderMessage>())
            {
                Messenger.Unsubscribe<SelectOrderMessage>(selectOrderMessageToken);
            }
            // Selection is called directly rather than through RunInAsync, because it only shows a
            // confirmation alert.
            selectOrderMessageToken = Messenger.Subscribe<SelectOrderMessage>((message) =>
            {
                OnSelectOrder(message.DespatchAdviceHeader);
            }, MvxReference.Strong);

            if (filterOutOrderMessageToken != null && Messenger.HasSubscriptionsFor<FilterOutDesAdvMessage>())
            {
                Messenger.Unsubscribe<FilterOutDesAdvMessage>(filterOutOrderMessageToken);
            }
            filterOutOrderMessageToken = Messenger.Subscribe<FilterOutDesAdvMessage>((message) =>
            {
                OnFilterOutDesAdv(message.DespatchAdvice);
            }, MvxReference.Strong);

            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
            }
            scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>((message) =>
            {
                // Scans from the built-in scanner, the premium scanner and any other publisher all
                // arrive here as the same message.
                OnScannerCodeSearchMessage(message);
            }, MvxReference.Strong);

            //sort types
            SortTypeList = new List<DespatchAdviceSortModel>()
            {
                new DespatchAdviceSortModel(DespatchAdviceSortType.GSINAscend, Translate.GetText("SortTypeGSINAscend")),
                new DespatchAdviceSortModel(DespatchAdviceSortType.GSINDescend, Translate.GetText("SortTypeGSINDescend")),
                new DespatchAdviceSortModel(DespatchAdviceSortType.DeliveryDateAscend, Translate.GetText("SortTypeDeliveryDateAscend")),
                new DespatchAdviceSortModel(DespatchAdviceSortType.DeliveryDateDescend, Translate.GetText("SortTypeDeliveryDateDescend"))
            };
            // selectedSortType is still null at this point, so whichever entry is assigned below
            // only initialises the value and starts no load or save. A saved value that is
            // missing, not an integer or matches no entry falls back to index 1.
            var sortValue = settingsRepository.GetSettingsValue(SettingsKeys.DespatchAdvicesSortType.ToString());
            if (!string.IsNullOrEmpty(sortValue))
            {
                try
                {
                    if (int.TryParse(sortValue, out int poFilterSortToSetInt)){
                        var poFilterSortToSet = (DespatchAdviceSortType)poFilterSortToSetInt;
                        var sortType = SortTypeList.FirstOrDefault(x => x.SortType == poFilterSortToSet);
                        if (sortType != null)
                        {
                            SelectedSortType = sortType;
                        }
                        else
                        {
                            // The fallback default is the second entry, GSIN descending.
                            SelectedSortType = SortTypeList[1];
                        }
                    }
                    else
                    {
                        SelectedSortType = SortTypeList[1];
                    }                    
                }
                catch
                {
                    SelectedSortType = SortTypeList[1];
                }
            }
            else
            {
                SelectedSortType = SortTypeList[1];
            }

            StatusTypeList = new List<OrderStatusTypeModel>()
            {
                new OrderStatusTypeModel(OrderStatusTypeEnum.Open, Translate.GetText("Open")),
                new OrderStatusTypeModel(OrderStatusTypeEnum.All, Translate.GetText("All"))
            };
            // A missing, unparsable or unknown saved status leaves SelectedStatusType null. The
            // check below then picks the first entry, Open, which again only initialises because
            // the backing field was null.
            var statusFilterValue = settingsRepository.GetSettingsValue(SettingsKeys.DespatchAdvicesStatusFilterType.ToString());
            if (!string.IsNullOrEmpty(statusFilterValue))
            {
                if(int.TryParse(statusFilterValue, out int despatchAdviceStatusFilterType))
                {
                    var poFilterStatusToSet = (OrderStatusTypeEnum)despatchAdviceStatusFilterType;
                    var statusType = StatusTypeList.FirstOrDefault(x => x.StatusType == poFilterStatusToSet);
                    if (statusType != null)
                    {
                        SelectedStatusType = statusType;
                    }
                }
            }
            if (SelectedStatusType == null)
            {
                SelectedStatusType = StatusTypeList.FirstOrDefault();
            }

            // The filter choices are "All" first and "Today" last, and the initial choice below
            // picks between them by position.
            FilterTypeList = new List<PurchaseOrderFilterModel>()
            {
                new PurchaseOrderFilterModel(PurchaseOrderFilterType.All, "All"),
                new PurchaseOrderFilterModel(PurchaseOrderFilterType.Today, "Today"),
            };

            // Assigns the field directly, so no reload is triggered. Search-and-select starts on
            // "Today", other modes on "All".
            if (purchaseOrderOperationType == PurchaseOrderOperationType.SearchAndSelect)
            {
                 selectedFilterType = FilterTypeList.LastOrDefault();
            }
            else
            {
                selectedFilterType = FilterTypeList.FirstOrDefault();
            }

            // The first load is queued only after sort, status and filter are set, because
            // LoadData reads selectedSortType.SortType and selectedFilterType.FilterType without a
            // null check.
            RunInAsync(async () =>
            {
                await LoadData();
                // Runs after the first load. If master data is fetched, the list is reloaded from
                // page 0.
                FetchMasterDataIfNeeded(() =>
                {
                    currentLoadedPage = 0;
                    DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
                    RunInAsync(LoadData);
                });
            });
        }

        /// <summary>
        /// On every return to this screen, the back flag is cleared and the scanner subscription is
        /// restored if it was removed. The pending-sync count and each row are refreshed, a sync
        /// starts, and any deferred UpdateData runs.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // after the back action was done once we reset everything
            // so the next back action will be working like intended
            State.NavigateBackToDispatchAdvice = false;

            // The scanner token is null after UnregisterScannerMessager. This is how a return from
            // the question screen restores scan handling.
            if (scannerCodeSearchMessageToken == null && !Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>((message) =>
                {
                    OnScannerCodeSearchMessage(message);
                }, MvxReference.Strong);
            }

            UpdateTransactionsToSync();
            // Each row model refreshes itself in place, which picks up DoneStatus changes made
            // while another screen was open.
            foreach (var purchaseOrder in DespatchAdviceList)
            {
                purchaseOrder.Update();
            }
            SyncCommand.Execute();

            // Raised again so the view shows the current filter, for example after LoadData fell
            // back from "Today" to "All".
            RaisePropertyChanged(() => SelectedFilterType);

            if(needsPurchaseOrderListUpdate){
                needsPurchaseOrderListUpdate = false;
                RunInAsync(UpdateData);
            }
        }

        /// <summary>
        /// This adds nothing beyond the base suspend handling.
        /// </summary>
        public override void OnSuspend()
        {
            base.OnSuspend();
        }

        protected override void OnBack()
        {
            // Every subscription this screen made is removed here. Only the scanner token is also
            // set to null, so the other static tokens keep their old values until the next
            // OnCreate replaces them.
            base.OnBack();

            UnregisterScannerMessager();

            if (loadNexPageMessageMessageToken != null && Messenger.HasSubscriptionsFor<LoadNextPurchasOrdersPageMessage>())
            {
                Messenger.Unsubscribe<LoadNextPurchasOrdersPageMessage>(loadNexPageMessageMessageToken);
            }
            if (issueCreationMessageToken != null && Messenger.HasSubscriptionsFor<IssueCreationMessage>())
            {
                Messenger.Unsubscribe<IssueCreationMessage>(issueCreationMessageToken);
            }
            if (goodsReceiptCreationMessageToken != null && Messenger.HasSubscriptionsFor<GoodsReceiptCreationMessage>())
            {
                Messenger.Unsubscribe<GoodsReceiptCreationMessage>(goodsReceiptCreationMessageToken);
            }
            if (confirmOrderLineMessageToken != null && Messenger.HasSubscriptionsFor<ConfirmOrderLineMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderLineMessage>(confirmOrderLineMessageToken);
            }
            if (confirmOrderMessageToken != null && Messenger.HasSubscriptionsFor<ConfirmOrderMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderMessage>(confirmOrderMessageToken);
            }
            if (selectOrderMessageToken != null && Messenger.HasSubscriptionsFor<SelectOrderMessage>())
            {
                Messenger.Unsubscribe<SelectOrderMessage>(selectOrderMessageToken);
            }
            if (filterOutOrderMessageToken != null && Messenger.HasSubscriptionsFor<FilterOutDesAdvMessage>())
            {
                Messenger.Unsubscribe<FilterOutDesAdvMessage>(filterOutOrderMessageToken);
            }
            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
            }
        }

        /// <summary>
        /// Navigation parameters. A despatch advice value is written to the searchText field
        /// without going through the setter, so it starts no search and becomes a search term of
        /// the first LoadData. An empty warehouse keeps the current value.
        /// </summary>
        public void Init(PurchaseOrderOperationType purchaseOrderOperationType, string despatchAdvice, string warehouse)
        {
            this.purchaseOrderOperationType = purchaseOrderOperationType;
            if (!string.IsNullOrEmpty(despatchAdvice))
            {
                searchText = despatchAdvice;
            }

            if (!string.IsNullOrEmpty(warehouse))
            {
                this.warehouse = warehouse;
            }
        }
        /// <summary>
        /// The token is cleared only when the unsubscribe actually happens, so OnResume's null
        /// check knows to subscribe again.
        /// </summary>
        private void UnregisterScannerMessager()
        {
            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                scannerCodeSearchMessageToken = null;
            }
        }
        /// <summary>
        /// Pull-to-refresh after the user confirmed: downloads the despatch advices of the working
        /// location again and reloads the list from page 0.
        /// </summary>
        private async Task FetchMasterData()
        {
            try
            {
                ProgressView.Show();
                var organisation = await organizationRepository.GetOrganization();
                // The warehouse may come back null, in which case a null warehouse id is passed to
                // the download.
                var warehouse = await CheckWarehouseSettings(organisation);
                // The timestamp is taken before the download and saved only after it succeeds, as
                // the despatch advice last-update time for the organisation.
                DateTime updateDate = DateTime.Now;
                await desadvRepository.FetchDespatchAdvice(organisation.OrganisationId.ToString(), GetAppVersion(), warehouse?.ExternalId.ToString());
                organizationRepository.SaveOrganisationLastUpdate(organisation.OrganisationId, updateDate, LastUpdateType.DespAdv);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            // The progress view is hidden and the list reloaded from page 0 whether or not the
            // download threw.
            ProgressView.Hide();
            currentLoadedPage = 0;
            DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
            await LoadData();
        }

        private async Task LoadData()
        {
            // LoadData is serialised through a 1-slot Semaphore, so paging, search and filter
            // reloads run one at a time. Each reload resets currentLoadedPage and the list before
            // queuing LoadData, which then reads the page counter under the lock.
            loadingSemaphore.WaitOne();

            try
            {
                // Configs are loaded once per instance. LoadConfigs catches its own errors, so the
                // flag is set even after a failure, and any config fields not reached stay null.
                if (!loadedConfigs)
                {
                    await LoadConfigs();

                    loadedConfigs = true;
                }

                // These flags tell each row model which actions to offer. Outside Full mode all of
                // them stay false.
                var hasGoodsReceiptCreationConfigs = false;
                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasGoodsReceiptCreationConfigs = await CheckIfQuestionForConfigsExists(goodsReceiptCreationConfigs);
                }

                var hasIssueCreationConfigs = false;
                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasIssueCreationConfigs = await CheckIfQuestionForConfigsExists(issueCreationConfigs);
                }

                var hasConfirmConfigs = false;
                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    // Line confirmation needs a question for some warehouse config, and at least
                    // one confirm config whose OnlyHeaderConfirm is unset or false. Example: if
                    // every config has OnlyHeaderConfirm true, only header confirmation remains.
                    hasConfirmConfigs = await CheckIfQuestionForConfigsExists(confirmDespatchAdviceConfigs) && confirmDespatchAdviceConfigs.Any(x => !x.GetValue<DesAdvConfigModel>().OnlyHeaderConfirm.HasValue || !x.GetValue<DesAdvConfigModel>().OnlyHeaderConfirm.Value);
                }

                var hasConfirmAllConfigs = false;
                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    // Confirming all lines needs a question and at least one confirm config that
                    // is not editable, matching OnConfirmOrder, which refuses editable configs.
                    hasConfirmAllConfigs = await CheckIfQuestionForConfigsExists(confirmDespatchAdviceConfigs) && confirmDespatchAdviceConfigs.Any(x => !x.GetValue<LoqIdEditableModel>().Editable);
                }

                var hasFilterOutConfigs = false;
                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    // Hiding rows is offered when any filter-out config answers true.
                    hasFilterOutConfigs = filterOutConfigs.Any(x => x.GetValue<BooleanAnswerModel>().Answer.Value);
                }

                // In Inspect mode these controls are not switched on here, so they keep their
                // previous values.
                if (purchaseOrderOperationType != PurchaseOrderOperationType.Inspect)
                {
                    IsSearch = true;
                    IsScanner = true;
                    IsSort = true;
                    IsFilter = true;
                }
                // The query that follows requests page currentLoadedPage of PAGE_SIZE groups. Each
                // group has a Key, which UpdateData matches to a row's GSIN, and its items carry
                // the SSCC and PurchaseOrder that are read below.
                HasNextPage = false;

                //database query
                var newData = desadvRepository.GetAll(organizationId, currentLoadedPage, PAGE_SIZE, selectedSortType.SortType, SearchList, selectedFilterType.FilterType, warehouse, selectedStatusType?.StatusType);
                // The counter is advanced before the "Today" check below, so currentLoadedPage ==
                // 1 there means "this was the first page".
                currentLoadedPage++;

                // An empty first page under the "Today" filter falls back to the first filter in
                // the list ("All"). Setting SelectedFilterType queues a fresh LoadData, which runs
                // after this one releases the semaphore.
                if (selectedFilterType?.FilterType == PurchaseOrderFilterType.Today && currentLoadedPage == 1)
                {
                    // A null result is treated the same as an empty one under "Today", so the
                    // fallback also covers it.
                    if (newData == null || (newData != null && !newData.Any()))
                    {
                        SelectedFilterType = FilterTypeList.FirstOrDefault();
                        Notificator.ShowAlert(Translate.GetText("NoDesAdvForToday"));
                        // The early return skips the main-thread append, so the list stays empty
                        // until the queued "All" load adds its rows.
                        isSSCCScanned = false;
                        return;
                    }
                }

                // Offers to widen the search to the whole shipment only when an SSCC scan produced
                // exactly one group containing that SSCC. Leading zeros are ignored on both sides,
                // so "00123" matches "123".
                if(isSSCCScanned && newData.Count == 1 && newData[0].Any(x => StringExtensions.ClearLeadingZeros(x.SSCC) == StringExtensions.ClearLeadingZeros(searchText))){
                    // The prompt is shown once per shipment key. Re-scanning into the same
                    // shipment does not ask again, while a different shipment or the first scan
                    // does. Choosing "Yes" replaces the search text with the group key, which
                    // triggers a new search.
                    if(!String.IsNullOrEmpty(selectedShipmentFromSSCCScan) && selectedShipmentFromSSCCScan != newData[0].Key || String.IsNullOrEmpty(selectedShipmentFromSSCCScan)){
                        // The key is recorded before the alert is shown, so a second scan that
                        // arrives while the alert is open does not prompt again for the same
                        // shipment.
                        selectedShipmentFromSSCCScan = newData[0].Key;
                        // Choosing "Yes" goes through the SearchText setter, so it starts a normal
                        // search whose text is the group key.
                        Notificator.ShowAlert(Translate.GetText("FullShipmentMessage"), Translate.GetText("No"), Translate.GetText("Yes"), null, () => {SearchText = newData[0].Key;});
                    }
                }

                // newData is dereferenced here without a null check, so GetAll returning null
                // outside the "Today" branch ends in the catch block.
                List<string> poNumbers = newData.SelectMany(x => x.Select(y => y.PurchaseOrder)).Distinct().ToList();
                // The purchase orders for every distinct number on this page are fetched in one
                // call and handed to every row model. Example: groups that reference "A", "B" and
                // "A" give the list ["A", "B"].
                List<PurchaseOrder> purchaseOrders = purchaseOrderRepository.GetPurchaseOrders(poNumbers, warehouse);

                // Rows are appended on the main thread because the collection is bound to the
                // view. New rows go after the rows of earlier pages.
                RunOnMainThread(() =>
                {
                    if (newData != null && newData.Any())
                    {
                        foreach (var updateDataItem in newData)
                        {
                            // Each group becomes one row model. The action flags computed above
                            // and SearchAndSelect mode are passed to all rows of the page alike.
                            despatchAdviceList.Add(new DespatchAdviceModel(updateDataItem, false, false, hasGoodsReceiptCreationConfigs, hasIssueCreationConfigs, hasConfirmConfigs, hasConfirmAllConfigs, purchaseOrderOperationType == PurchaseOrderOperationType.SearchAndSelect, headerDataLinesConfig, detailDataLinesConfig, hasFilterOutConfigs, purchaseOrders));
                        }

                        // A full page (exactly PAGE_SIZE groups) is taken as a sign that more may
                        // follow. A final page of exactly 20 therefore still shows a "next page"
                        // marker that loads an empty page.
                        if (newData.Count == PAGE_SIZE)
                        {
                            // The last row of a full page carries the next-page flag, which the
                            // view can show as its load-more entry.
                            DespatchAdviceList.LastOrDefault().HasNextPage = true;
                            HasNextPage = true;
                        }
                    }
                });

                // The SSCC flag is consumed by a single load. The early "Today" return above
                // clears it as well.
                isSSCCScanned = false;
            }
            catch (Exception exception)
            {
                // The logged page number has already been incremented if the query itself
                // returned.
                Logger.Instance.SendLog("DespatchAdviceViewModel.LoadData() Error", $"Search data: org={organizationId}, warehouse={warehouse}, page={currentLoadedPage}, searchList={SearchList?.ListToString(",")}", LogType.Warning);
                ExceptionHandler(exception);
            }
            finally
            {
                loadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns true as soon as one config for this warehouse yields a question. A config with
        /// Warehouse 0 applies everywhere, and any other value must equal the warehouse string, so
        /// 12 matches "12". A null or empty list, no match, or an error gives false.
        /// </summary>
        private async Task<bool> CheckIfQuestionForConfigsExists(List<Config> configs)
        {
            try
            {
                //check if exists for warehouse
                if (configs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)).ToList() is List<Config> warehouseConfigs && warehouseConfigs.Any())
                {
                    foreach (var config in warehouseConfigs)
                    {
                        var configValue = config.GetValue<LoqIdEditableModel>();
                        if (configValue != null)
                        {

                            //first try issue loq
                            if (configValue.IssueLoqId != 0)
                            {
                                // A non-zero IssueLoqId is checked by itself. The continue below
                                // means such a config never falls back to its LoqId lookup.
                                if (await dataRepository.GetQuestion(configValue.IssueLoqId) != null)
                                {
                                    return true;
                                }
                                continue;
                            }

                            //then try loq
                            var questions = await dataRepository.GetQuestions(configValue.LoqId, configValue.QuestionId, configValue.ProcessId);
                            if (questions != null && questions.Any())
                            {
                                return true;
                            }
                        }
                    }

                }

                return false;
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
                return false;
            }
        }
        /// <summary>
        /// The lists are loaded one after another. If one call throws, the rest are skipped and
        /// stay at their earlier values.
        /// </summary>
        private async Task LoadConfigs()
        {
            try
            {
                goodsReceiptCreationConfigs = await dataRepository.GetGoodsReceiptFromDesAdv();
                confirmDespatchAdviceConfigs = await dataRepository.GetConfirmFromDesAdv();
                issueCreationConfigs = await dataRepository.GetIssueCreationFromDesAdv();
                headerDataLinesConfig = await dataRepository.GetDesAdvHeaderDataLines();
                detailDataLinesConfig = await dataRepository.GetDesAdvDetailDataLines();
                defaultScannerType = await dataRepository.GetDefaultScanType();
                filterOutConfigs = await dataRepository.GetFilterOutPO();
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// Performs the GRC action of Ellevo
        /// </summary>
        private async Task OnGoodsReceiptCreation(IDespatchAdvice despatchAdvice)
        {
            try
            {
                // Configs are filtered by warehouse in the same way as
                // CheckIfQuestionForConfigsExists. A null config list ends the action without any
                // message.
                var consentQuestionConfigs = goodsReceiptCreationConfigs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse))?.ToList();

                if (consentQuestionConfigs == null)
                {
                    return;
                }

                // Configs are tried in descending LoqId order. The first one that yields a
                // question at the current location (or at any location when warehouseLocationId is
                // 0) wins.
                consentQuestionConfigs = consentQuestionConfigs.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                LoqIdEditableModel logIdEditable = null;
                Question relatedQuestion = null;

                foreach (var config in consentQuestionConfigs)
                {
                    relatedQuestion = null;

                    logIdEditable = config.GetValue<LoqIdEditableModel>();
                    if (logIdEditable != null)
                    {
                        var questions = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                        // This is the only place in the loop where the location matters. Example:
                        // with warehouseLocationId 7, a config whose questions are all at location
                        // 3 is skipped.
                        relatedQuestion = questions.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId);
                        if (relatedQuestion != null)
                        {
                            break;
                        }
                    }
                }

                // If no config produced a question, logIdEditable still holds the last config
                // examined, so both must be non-null before navigating.
                if (logIdEditable != null && relatedQuestion != null)
                {
                    // A new dictionary prefills the question screen with PurchaseOrder,
                    // DespatchAdviceIdentification and GSIN. Supplier and Warehouse are added only
                    // when present on the row.
                    State.QuickIssueElements = new Dictionary<string, string>();
                    State.QuickIssueElements.Add("PurchaseOrder", despatchAdvice.Item.PurchaseOrder);
                    State.QuickIssueElements.Add("DespatchAdviceIdentification", despatchAdvice.Item.DespatchAdviceIdentification);
                    State.QuickIssueElements.Add("GSIN", despatchAdvice.Item.GSIN);
                    if (!string.IsNullOrEmpty(despatchAdvice.Item.Sender))
                    {
                        State.QuickIssueElements.Add("Supplier", despatchAdvice.Item.Sender);
                    }
                    if (!string.IsNullOrEmpty(despatchAdvice.Item.InventoryLocation))
                    {
                        State.QuickIssueElements.Add("Warehouse", despatchAdvice.Item.InventoryLocation);
                    }
                    // The config's preset answer is handed to the question screen through State.
                    State.QuestionAnswer = logIdEditable.Answer;

                    // The scanner subscription is dropped while the question screen is open so
                    // scans are not handled here. OnResume re-subscribes when the token is null.
                    UnregisterScannerMessager();
                    State.NavigateBackToDispatchAdvice = true;
                    // On return, OnResume sees this flag and refreshes the visible rows through
                    // UpdateData.
                    needsPurchaseOrderListUpdate = true;
                    // The question screen receives the question's identifiers, with the control id
                    // also used as parent control id. Saving is hidden and the full checklist must
                    // be completed.
                    ShowViewModel<DeviationEventQuestionViewModel>(new
                    {
                        questionId = relatedQuestion.QuestionsID,
                        controlId = relatedQuestion.ControlId,
                        locationId = relatedQuestion.LocalizationId,
                        objectId = relatedQuestion.ObjectId,
                        parentControlId = relatedQuestion.ControlId,
                        isSaveButtonVisible = false,
                        fullChecklistDoneRequired = true
                    });

                }
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        private async Task OnConfirmOrder(IDespatchAdvice despatchAdviceHeader, List<IDespatchAdvice> despatchAdvices)
        {
            try
            {
                // This method returns as soon as the alert is shown. Its catch covers only showing
                // the alert, and the confirmed work runs later on its own with its own handler.
                Notificator.ShowAlert(Translate.GetText("AcceptAlert"),
                            Translate.GetText("NoC"),
                            Translate.GetText("YesC"),
                            cancel: null,
                            ok: () =>
                            {
                                RunInAsync(async () =>
                                {
                                    try
                                    {
                                        // Only lines that are still undecided (DoneStatus null)
                                        // are confirmed. Lines already accepted or rejected are
                                        // left untouched.
                                        if (despatchAdvices != null && despatchAdvices.Any(x => x.Item.DoneStatus == null) && confirmDespatchAdviceConfigs != null && confirmDespatchAdviceConfigs.Any())
                                        {
                                            // A local copy is used for the rest of the callback,
                                            // taken at the moment the user confirmed.
                                            var confirmDespatchAdviceConfigs = this.confirmDespatchAdviceConfigs;
                                            despatchAdvices = despatchAdvices.Where(x => x.Item.DoneStatus == null).ToList();
                                            if (confirmDespatchAdviceConfigs != null)
                                            {
                                                // Confirm configs are filtered by warehouse and then
                                                // tried in descending LoqId order, as in the
                                                // single-line handler.
                                                var logIdEditableConfigs = confirmDespatchAdviceConfigs.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)).ToList();
                                                if (logIdEditableConfigs != null)
                                                {
                                                    logIdEditableConfigs = logIdEditableConfigs.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                                                    LoqIdEditableModel logIdEditable = null;

                                                    // Unlike the line handler, this loop does not clear
                                                    // the question on a miss. If no config matches, the
                                                    // last config is still used for the Editable check
                                                    // below.
                                                    foreach (var config in logIdEditableConfigs)
                                                    {
                                                        logIdEditable = config.GetValue<LoqIdEditableModel>();
                                                        if (logIdEditable != null)
                                                        {
                                                            var questions = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                                                            if (questions.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId) != null)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Bulk confirmation runs only with a non-editable
                                                    // config. An editable one, or no config at all for
                                                    // the warehouse, shows the alert below and changes
                                                    // nothing.
                                                    if (logIdEditable != null && !logIdEditable.Editable)
                                                    {
                                                        var stopWatch = new Stopwatch();
                                                        stopWatch.Start();

                                                        // Lines are marked done and refreshed first, so the
                                                        // UI shows progress at once. Each line is then sent,
                                                        // and on failure its DoneStatus is set back to null
                                                        // so it stays open.
                                                        foreach (var despatchAdvice in despatchAdvices)
                                                        {
                                                            despatchAdvice.Item.DoneStatus = true;
                                                            despatchAdvice.Update();
                                                        }

                                                        despatchAdviceHeader.Update();

                                                        stopWatch.Stop();
                                                        stopWatch.Restart();

                                                        foreach (var despatchAdvice in despatchAdvices)
                                                        {
                                                            // Each line is sent with the answer true.
                                                            // SendTransaction takes and releases
                                                            // loadingSemaphore on every call, so a queued page
                                                            // load can run between two lines.
                                                            if (await SendTransaction(despatchAdvice, logIdEditable, true))
                                                            {
                                                                despatchAdvice.Update();
                                                            }
                                                            else
                                                            {
                                                                despatchAdvice.Item.DoneStatus = null;
                                                                despatchAdvice.Update();
                                                            }
                                                        }

                                                        // The header is refreshed once after every line has
                                                        // been sent, and then a single sync sends the new
                                                        // transactions.
                                                        despatchAdviceHeader.Update();

                                                        SyncCommand.Execute();

                                                        stopWatch.Stop();
                                                        stopWatch = null;
                                                    }
                                                    else
                                                    {
                                                        Notificator.ShowAlert("Orders confirmation needs to be set to automatic");
                                                    }

                                                    logIdEditable = null;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        ExceptionHandler(exception);
                                    }
                                });
                            });

            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        private async Task OnConfirmOrderLine(IDespatchAdvice despatchAdvice)
        {
            try
            {
                // A null despatch advice or an empty config list ends here before any lookup.
                var confirmDespatchAdviceConfigs = despatchAdvice != null && this.confirmDespatchAdviceConfigs != null && this.confirmDespatchAdviceConfigs.Any() ? this.confirmDespatchAdviceConfigs : null;
                if (confirmDespatchAdviceConfigs == null)
                {
                    return;
                }

                // Configs are filtered by warehouse in the same way as the other handlers.
                var logIdEditableConfigs = confirmDespatchAdviceConfigs.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)).ToList();
                if (logIdEditableConfigs == null)
                {
                    return;
                }

                // Higher LoqIds are tried first, and the first config with a question at the
                // current location stops the loop.
                logIdEditableConfigs = logIdEditableConfigs.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                LoqIdEditableModel logIdEditable = null;
                Question relatedQuestion = null;

                foreach (var config in logIdEditableConfigs)
                {
                    relatedQuestion = null;

                    logIdEditable = config.GetValue<LoqIdEditableModel>();
                    if (logIdEditable != null)
                    {
                        var questions = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                        relatedQuestion = questions.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId);
                        if (relatedQuestion != null)
                        {
                            break;
                        }
                    }
                }

                // A null logIdEditable can only mean there were no configs at all. A config with
                // no matching question still passes and may send a transaction automatically.
                if (logIdEditable == null)
                {
                    return;
                }

                bool transactionSuccess = false;
                // Non-editable configs are answered automatically with "true". If that fails, or
                // the config is editable, the user is taken to the question screen to answer by
                // hand, provided a question was found.
                if (!logIdEditable.Editable)
                {
                    if (await SendTransaction(despatchAdvice, logIdEditable, true))
                    {
                        transactionSuccess = true;
                    }

                    if (transactionSuccess)
                    {
                        // Both the line and, when it is a detail row, its parent header are
                        // refreshed so the header reflects the new line state. A sync follows.
                        despatchAdvice.Update();
                        (despatchAdvice as DespatchAdviceDetailsModel)?.Parent?.Update();
                        SyncCommand.Execute();
                    }
                }

                if (logIdEditable.Editable || !transactionSuccess)
                {
                    if (relatedQuestion != null)
                    {
                        // Values already on the line win. The purchase order only adds keys the
                        // line does not have.
                        var dims = despatchAdvice.Item.GetDims();
                        if (despatchAdvice is DespatchAdviceDetailsModel despatchAdviceDetailsModel && despatchAdviceDetailsModel.PurchaseOrder != null)
                        {
                            var missingPurchaseOrderDims = despatchAdviceDetailsModel.PurchaseOrder?.GetDims()?.Where(x => !dims.ContainsKey(x.Key)).ToList();
                            if (missingPurchaseOrderDims != null && missingPurchaseOrderDims.Any())
                            {
                                foreach (var item in missingPurchaseOrderDims)
                                {
                                    dims.Add(item.Key, item.Value);
                                }
                            }
                        }
                        // The merged dimensions prefill the question screen. Unlike the goods
                        // receipt handler, every dimension of the line is passed, not just the
                        // five named keys.
                        State.QuickIssueElements = dims;
                        State.QuestionAnswer = logIdEditable.Answer;

                        UnregisterScannerMessager();
                        State.NavigateBackToDispatchAdvice = true;
                        needsPurchaseOrderListUpdate = true;
                        ShowViewModel<DeviationEventQuestionViewModel>(new
                        {
                            questionId = relatedQuestion.QuestionsID,
                            controlId = relatedQuestion.ControlId,
                            locationId = relatedQuestion.LocalizationId,
                            objectId = relatedQuestion.ObjectId,
                            parentControlId = relatedQuestion.ControlId,
                            isSaveButtonVisible = false,
                            fullChecklistDoneRequired = true
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// After a confirmation that names the GSIN, the chosen row's identifiers are handed back
        /// through State.TradeItemElements. A detail row passes all of its dimensions. Any other
        /// row passes up to five keys, written here as "despatchAdviceIdentification",
        /// "PurchaseOrder", "GSIN", "Supplier" and "Warehouse".
        /// </summary>
        private void OnSelectOrder(IDespatchAdvice despatchAdvice)
        {
            try
            {
                Notificator.ShowAlert(string.Format(Translate.GetText("DoYouWantToSelectPO"), despatchAdvice.Item.GSIN),
                            Translate.GetText("NoC"),
                            Translate.GetText("YesC"),
                            cancel: null,
                            ok: () =>
                            {
                                // The dictionary is replaced before being filled, so keys from an
                                // earlier scan or selection are not carried over.
                                State.TradeItemElements = new Dictionary<string, string>();
                                DespatchAdviceDetailsModel despatchAdvicDetailsModel = null;
                                if (despatchAdvice is DespatchAdviceDetailsModel detailsModel)
                                {
                                    despatchAdvicDetailsModel = detailsModel;
                                }
                                if (despatchAdvicDetailsModel != null)
                                {
                                    State.TradeItemElements = despatchAdvicDetailsModel.Item.GetDims();
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(despatchAdvice.Item.DespatchAdviceIdentification))
                                    {
                                        State.TradeItemElements.Add("despatchAdviceIdentification", despatchAdvice.Item.DespatchAdviceIdentification);
                                    }
                                    if (!string.IsNullOrEmpty(despatchAdvice.Item.PurchaseOrder))
                                    {
                                        State.TradeItemElements.Add("PurchaseOrder", despatchAdvice.Item.PurchaseOrder);
                                    }
                                    if (!string.IsNullOrEmpty(despatchAdvice.Item.GSIN))
                                    {
                                        State.TradeItemElements.Add("GSIN", despatchAdvice.Item.GSIN);
                                    }
                                    if (!string.IsNullOrEmpty(despatchAdvice.Item.Sender))
                                    {
                                        State.TradeItemElements.Add("Supplier", despatchAdvice.Item.Sender);
                                    }
                                    if (!string.IsNullOrEmpty(despatchAdvice.Item.InventoryLocation))
                                    {
                                        State.TradeItemElements.Add("Warehouse", despatchAdvice.Item.InventoryLocation);
                                    }
                                }

                                // Selection hands the chosen identifiers back through State and
                                // leaves this screen.
                                OnBack();
                            });
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        private async Task OnIssueCreation(IDespatchAdvice despatchAdvice)
        {
            try
            {
                // This overwrites the field with the warehouse-filtered list. Later calls and
                // LoadData therefore see only configs for the warehouse active at the time.
                issueCreationConfigs = issueCreationConfigs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)).ToList();

                // Candidate questions are gathered across all warehouse configs. None ends the
                // action, one is used directly, and several are offered in a pick list.
                if (issueCreationConfigs != null && issueCreationConfigs.Any())
                {
                    List<Question> relatedQuestions = new List<Question>();

                    List<string> relatedQuestionsText = new List<string>();
                    List<string> relatedLocationsName = new List<string>();

                    foreach (var issueCreation in issueCreationConfigs)
                    {
                        // IssueLoqId is preferred. LoqId is used when IssueLoqId is 0, and the
                        // question/process lookup is the fallback when neither yields a question.
                        var loqid = issueCreation.GetValue<LoqIdEditableModel>().IssueLoqId;
                        if (loqid == 0 && issueCreation.GetValue<LoqIdEditableModel>().LoqId != 0)
                        {
                            loqid = issueCreation.GetValue<LoqIdEditableModel>().LoqId;
                        }
                        var questions = new List<Question>();

                        if (loqid != 0)
                        {
                            // A LOQID that has no stored question yields nothing here, and the
                            // config then falls through to the question/process lookup.
                            var question = await dataRepository.GetQuestion(loqid);
                            if (question != null)
                            {
                                questions.Add(question);
                            }
                        }
                        if (!questions.Any())
                        {
                            var loqIdConfigs = issueCreation.GetValue<LoqIdEditableModel>();
                            var loqQuestions = await dataRepository.GetQuestions(loqIdConfigs.LoqId, loqIdConfigs.QuestionId, loqIdConfigs.ProcessId);
                            if (loqQuestions != null && loqQuestions.Any())
                            {
                                questions.AddRange(loqQuestions);
                            }
                        }

                        foreach (var question in questions)
                        {
                            if (question != null)
                            {
                                // Each question's location supplies a display label. The control
                                // name is taken from the matching control, or from the sub-control
                                // under a parent, or from the parent itself, and falls back to an
                                // empty string.
                                var location = await dataRepository.GetLocation(question.LocalizationId, new List<string>() { question.QuestionType });

                                relatedQuestions.Add(question);
                                // relatedQuestions, relatedLocationsName and relatedQuestionsText
                                // receive one entry per question in the same order, so index i
                                // refers to the same question in all three.
                                relatedLocationsName.Add(location.LocationName);

                                string questionText = string.Empty;
                                // Control names are searched at the top level first and then one
                                // level down in sub-controls. A question whose control appears in
                                // neither keeps an empty label.
                                var configLocationControl = location.Controls.FirstOrDefault(x => x.ControlId == question.ControlId);
                                if (configLocationControl == null)
                                {
                                    var parentControl = location.Controls.FirstOrDefault(x => x.SubControls != null && x.SubControls.Any(y => y.ControlId == question.ControlId));
                                    if (parentControl != null)
                                    {
                                        configLocationControl = parentControl.SubControls.FirstOrDefault(x => x.ControlId == question.ControlId);
                                        if (configLocationControl != null)
                                        {
                                            questionText = configLocationControl.ControlName;
                                        }
                                        else
                                        {
                                            questionText = parentControl.ControlName;
                                        }
                                    }
                                }
                                else
                                {
                                    questionText = configLocationControl.ControlName;
                                }
                                questionText = questionText ?? "";
                                relatedQuestionsText.Add(questionText);
                            }
                        }
                    }

                    Question relatedQuestion = null;

                    if (relatedQuestions.Count > 1)
                    {
                        // Location names are prefixed only when the choices span more than one
                        // location, which keeps identical control names distinguishable. For
                        // example, "Damage" at two locations becomes "(Dock A) Damage" and "(Dock
                        // B) Damage".
                        if (relatedLocationsName.Distinct().Count() > 1)
                        {
                            for (int i = 0; i < relatedLocationsName.Count; i++)
                            {
                                relatedQuestionsText[i] = "(" + relatedLocationsName[i] + ") " + relatedQuestionsText[i];
                            }
                        }

                        // The popup shows each label as both its title and its value, and a
                        // dismissed popup returns null, which leaves no question selected.
                        var selected = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("Select"), relatedQuestionsText.Select(x => new ListPopupItem(x, x)).ToList(), true, false);
                        if (selected != null)
                        {
                            // The pick is mapped back by text, so two identical labels always
                            // resolve to the first of them.
                            relatedQuestion = relatedQuestions[relatedQuestionsText.IndexOf(selected.Title)];
                        }
                    }
                    else
                    {
                        // relatedQuestions is never null here. An empty list gives null, and the
                        // check below then ends the action.
                        relatedQuestion = relatedQuestions?.FirstOrDefault();
                    }

                    if (relatedQuestion == null)
                    {
                        return;
                    }

                    // The config is found again from the chosen question's LOQID, first as
                    // IssueLoqId and then as LoqId.
                    var logIdEditable = issueCreationConfigs.FirstOrDefault(x => x.GetValue<LoqIdEditableModel>().IssueLoqId == relatedQuestion.LOQID)?.GetValue<LoqIdEditableModel>();

                    if (logIdEditable == null)
                    {
                        logIdEditable = issueCreationConfigs.FirstOrDefault(x => x.GetValue<LoqIdEditableModel>().LoqId == relatedQuestion.LOQID)?.GetValue<LoqIdEditableModel>();
                    }

                    bool transactionSuccess = false;
                    // A non-editable config is answered automatically with false, unlike line
                    // confirmation, which answers true. On success the line, its parent header and
                    // a sync are refreshed or started, as in line confirmation.
                    if (!logIdEditable.Editable)
                    {
                        transactionSuccess = await SendTransaction(despatchAdvice, logIdEditable, false);
                        if (transactionSuccess)
                        {
                            despatchAdvice.Update();
                            (despatchAdvice as DespatchAdviceDetailsModel)?.Parent?.Update();

                            SyncCommand.Execute();
                        }

                    }

                    if (logIdEditable.Editable || !transactionSuccess)
                    {
                        // The manual path loads the question by the config's LoqId, even when the
                        // candidate was found through IssueLoqId.
                        var detailsQuestion = await dataRepository.GetQuestion(logIdEditable.LoqId);

                        // Dimensions are merged with the same rule as in line confirmation: a
                        // value already on the line wins over the purchase order's value.
                        var dims = despatchAdvice.Item.GetDims();
                        if (despatchAdvice is DespatchAdviceDetailsModel despatchAdviceDetailsModel && despatchAdviceDetailsModel.PurchaseOrder != null)
                        {
                            var missingPurchaseOrderDims = despatchAdviceDetailsModel.PurchaseOrder?.GetDims()?.Where(x => !dims.ContainsKey(x.Key)).ToList();
                            if (missingPurchaseOrderDims != null && missingPurchaseOrderDims.Any())
                            {
                                foreach (var item in missingPurchaseOrderDims)
                                {
                                    dims.Add(item.Key, item.Value);
                                }
                            }
                        }
                        State.QuickIssueElements = dims;
                        // The row itself is passed through State together with its dimensions.
                        // Unlike the other handlers, no back flag or list-refresh flag is set
                        // here.
                        State.DespatchAdviceModelToUpdate = despatchAdvice;
                        State.QuestionAnswer = logIdEditable.Answer;

                        UnregisterScannerMessager();
                        // The issue question id is passed on only when it differs from the main
                        // LoqId. Otherwise 0 is passed.
                        long showIssueLoq = logIdEditable.IssueLoqId != logIdEditable.LoqId ? logIdEditable.IssueLoqId : 0;
                        ShowViewModel<DeviationEventQuestionViewModel>(new
                        {
                            questionId = detailsQuestion.QuestionsID,
                            controlId = detailsQuestion.ControlId,
                            locationId = detailsQuestion.LocalizationId,
                            objectId = detailsQuestion.ObjectId,
                            parentControlId = detailsQuestion.ControlId,
                            isSaveButtonVisible = false,
                            fullChecklistDoneRequired = true,
                            issueLoqId = showIssueLoq
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// The config's question is answered with the row's dimensions. When every required element
        /// is filled, the answer is saved, transactions are created, and the purchase order and
        /// despatch advice are updated. The method returns true only in that case. An incomplete
        /// answer or any error returns false, and the semaphore is released either way.
        /// </summary>
        private async Task<bool> SendTransaction(IDespatchAdvice despatchAdvice, LoqIdEditableModel logIdEditable, bool answer)
        {
            try
            {
                // Re-entrancy hazard: this waits on loadingSemaphore, the same one LoadData holds.
                // The Semaphore is not reentrant, so SendTransaction must never be called from
                // inside LoadData or while another load holds it, or the calling thread blocks
                // forever.
                loadingSemaphore.WaitOne();

                // Line dimensions are taken first, and purchase order dimensions only fill keys
                // the line lacks. A header row has no purchase order here, so only its own
                // dimensions are used.
                var dims = despatchAdvice.Item.GetDims();
                PurchaseOrder purchaseOrder = null;

                if (despatchAdvice is DespatchAdviceDetailsModel despatchAdviceDetailsModel)
                {
                    purchaseOrder = despatchAdviceDetailsModel.PurchaseOrder;
                }

                if (purchaseOrder != null)
                {
                    var missingPurchaseOrderDims = purchaseOrder.GetDims()?.Where(x => !dims.ContainsKey(x.Key)).ToList();
                    if (missingPurchaseOrderDims != null && missingPurchaseOrderDims.Any())
                    {
                        foreach (var item in missingPurchaseOrderDims)
                        {
                            dims.Add(item.Key, item.Value);
                        }
                    }
                }

                var questions = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                // The first question at the current location is used, or any question when
                // warehouseLocationId is 0. No match is logged with the config keys and thrown as
                // an error.
                var relatedQuestion = questions.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId);
                if (relatedQuestion == null)
                {
                    string logMessage = $"Automatic Transaction Error: Missing config: loqId={logIdEditable.LoqId}, questionId={logIdEditable.QuestionId}, processId={logIdEditable.ProcessId}";
                    Logger.Instance.SendLog(logMessage);
                    throw new Exception($"Automatic Transaction Error: Missing config - Contact Ellevo Support");
                }

                // The control is loaded only for its ParentControlId, which is needed to load the
                // full question details.
                var relatedControl = await dataRepository.GetControl(new List<string>() { relatedQuestion.QuestionType }, relatedQuestion.ControlId, relatedQuestion.LocalizationId);
                var details = await dataRepository.GetQuestion(relatedQuestion.QuestionsID, relatedQuestion.LocalizationId, relatedQuestion.ObjectId, relatedQuestion.ControlId, relatedControl.ParentControlId);
                // Required elements are calculated before the answer is built, so RequiredElements
                // is current for the completeness check below.
                details.CalculateRequired();

                // The temporary answer copies the question's identifiers and starts with an empty
                // category list.
                var temporary = new Temporary();
                temporary.QuestionType = details.QuestionType;
                temporary.QuestionsId = details.QuestionsID;
                temporary.ObjectId = details.ObjectId;
                temporary.ControlId = details.ControlId;
                temporary.LocationId = details.LocalizationId;
                temporary.Categories = new List<TransactionCategory>();
                // Duplicates are removed first, so each category id gets exactly one answer in the
                // loop below.
                details.Categories = ValidateCategoryDuplicates(details);

                foreach (var category in details.Categories)
                {

                    // Each category answer is taken from the dimension named by the category's
                    // DimName. A missing or empty DimName gives an empty answer, which is invalid
                    // only for mandatory categories.
                    var transactionCategory = new TransactionCategory
                    {
                        CategoryID = (int)category.CategoryId.Value,
                        CategoryAnswer = string.IsNullOrEmpty(category.DimName) ? string.Empty : dims.ContainsKey(category.DimName) ? dims[category.DimName] : string.Empty,
                        WasMandatory = category.CategoryIsMandatory,
                    };
                    // Example: a mandatory category with DimName "Batch" and no "Batch" dimension
                    // gets the answer "" and is invalid. The same category when optional stays
                    // valid.
                    transactionCategory.IsValid = (transactionCategory.WasMandatory && !string.IsNullOrEmpty(transactionCategory.CategoryAnswer)) || !transactionCategory.WasMandatory;
                    temporary.Categories.Add(transactionCategory);
                }

                // A mismatch between the two counts is only logged, and the method continues.
                if (temporary.Categories.Count != details.Categories.Count)
                {
                    Logger.Instance.SendLog($"Categories Count does not match tmp={temporary.Categories.Count}, details={details.Categories.Count}", "DespatchAdviceViewModel.SendTransaction()");
                }

                // The answer is stored as the lower-case strings "true" or "false".
                temporary.Answer = answer.ToString().ToLower();

                // Completed elements are counted against the details, and the result is compared
                // with RequiredElements on the next step.
                temporary.CalculateCompletedElements(details);

                // The transaction is saved and created only when every required element is
                // complete. Otherwise nothing is stored, and the missing mandatory categories are
                // alerted and logged.
                if (temporary.CompletedElements == details.RequiredElements)
                {
                    // The answer is locked before it is stored, and transactions are then created
                    // from the temporary answers for this question's object, location and control.
                    temporary.IsLocked = true;
                    // This organisation id additionally routes repository log messages to the
                    // logger.
                    if (organizationId == 30374)
                    {
                        temporaryRepository.SaveTemporary(temporary, (loggerMessage) =>
                        {
                            Logger.Instance.SendLog(loggerMessage, "DespatchAdviceViewModel.SendTransaction()", LogType.Warning);
                        });
                        transactionRepository.TryCreateTransactionsFromTemporary(relatedQuestion.ObjectId, relatedQuestion.LocalizationId, relatedQuestion.ControlId, deviceInformation.ID, "", (loggerMessage) =>
                        {
                            Logger.Instance.SendLog(loggerMessage, "DespatchAdviceViewModel.SendTransaction()", LogType.Warning);
                        });
                    }
                    else
                    {
                        temporaryRepository.SaveTemporary(temporary);
                        transactionRepository.TryCreateTransactionsFromTemporary(relatedQuestion.ObjectId, relatedQuestion.LocalizationId, relatedQuestion.ControlId, deviceInformation.ID, "", null);
                    }
                    // The pending-sync count is refreshed after the transactions are created.
                    // Sending them is left to the caller's SyncCommand.
                    UpdateTransactionsToSync();
                    if (purchaseOrder != null)
                    {

                        // An accepted delivery adds its despatched quantity to the received
                        // quantity of the purchase order. For example, 40 received plus 25
                        // despatched makes 65.
                        if (answer)
                        {
                            if (purchaseOrder.QTYReceived != null)
                            {
                                purchaseOrder.QTYReceived += despatchAdvice.Item.DespatchedQuantity;
                            }
                            else
                            {
                                purchaseOrder.QTYReceived = despatchAdvice.Item.DespatchedQuantity;
                            }
                            // When the order is fully received, the done-pallet count is set to
                            // the total, rounded up (for example, 3.2 pallets becomes 4).
                            // Otherwise it grows by one per delivery but stays below the total.
                            // For example, with 4 pallets and 2 done, it becomes 3, and with 3
                            // done it stays at 3.
                            if (purchaseOrder.QTYReceived >= purchaseOrder.QTYOrderd)
                            {
                                purchaseOrder.NoOfDonePalletsRound = (int)Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                            }
                            else
                            {
                                if (purchaseOrder.NoOfPalletsCount > 0)
                                {
                                    if (purchaseOrder.NoOfDonePalletsRound.GetValueOrDefault() + 1 < purchaseOrder.NoOfPalletsCount)
                                    {
                                        if (purchaseOrder.NoOfDonePalletsRound.HasValue)
                                        {
                                            purchaseOrder.NoOfDonePalletsRound += 1;
                                        }
                                        else
                                        {
                                            purchaseOrder.NoOfDonePalletsRound = 1;
                                        }
                                    }
                                }
                            }
                            // An accepted delivery completes the order only once the received
                            // quantity reaches the ordered quantity. A rejection marks the order
                            // Uncompleted at once.
                            if (purchaseOrder.QTYReceived >= purchaseOrder.QTYOrderd)
                            {
                                purchaseOrder.DoneStatus = answer;
                                if (purchaseOrder.DoneStatus != null)
                                {
                                    purchaseOrder.OrderStatesEnum = purchaseOrder.DoneStatus == true ? OrderStatusEnum.Completed : OrderStatusEnum.Uncompleted;
                                }
                            }
                        }
                        else
                        {
                            purchaseOrder.DoneStatus = answer;
                            if (purchaseOrder.DoneStatus != null)
                            {
                                purchaseOrder.OrderStatesEnum = purchaseOrder.DoneStatus == true ? OrderStatusEnum.Completed : OrderStatusEnum.Uncompleted;
                            }
                        }

                        purchaseOrderRepository.UpdatePurchaseOrder(purchaseOrder);
                    }

                    // The despatch advice is marked Completed for true and Uncompleted for false
                    // in the repository, and then in memory so that the row's next Update shows
                    // it.
                    desadvRepository.MarkDespatchAdviceAsReceived(despatchAdvice.Item.ID, organizationId.ToString(), answer ? DespatchAdviceStatus.Completed : DespatchAdviceStatus.Uncompleted);
                    despatchAdvice.Item.DoneStatus = answer;
                    return true;
                }
                else
                {
                    // The alert and log name every mandatory category left without an answer.
                    // Example: two missing categories named Batch and Lot give "Batch, Lot, " in
                    // the log text.
                    var invalidCatIds = temporary.Categories.Where(x => x.WasMandatory && string.IsNullOrEmpty(x.CategoryAnswer)).Select(x => x.CategoryID.Value).ToList();

                    var invalidCats = details.Categories.Where(x => invalidCatIds.Contains((int)x.CategoryId.Value)).Select(x => x.CategoryName).ToList();
                    string allInvalid = string.Empty;
                    foreach (var invalidCat in invalidCats)
                    {
                        allInvalid += invalidCat + ", ";
                    }

                    Notificator.ShowAlert("Transaction invalid. Please contact the administrator.");
                    Exception exception = new Exception($"Automatic Transaction Error: Required categories not filled: {allInvalid}");
                    Logger.Instance.SendLog(exception);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return false;
            }
            finally
            {
                loadingSemaphore.Release();
            }
        }

        private List<Category> ValidateCategoryDuplicates(QuestionDetails details)
        {
            try
            {
                List<Category> cats;

                if (details.Categories != null && details.Categories.Any())
                {
                    cats = new List<Category>();
                    // Categories are deduplicated by CategoryId, keeping the first of each group
                    // and logging the rest. Null or empty lists are returned as they are, after
                    // being logged.
                    var groupedCats = details.Categories.GroupBy(x => x.CategoryId);

                    // Example: categories with ids 5, 7 and 5 give the list [5, 7] and one
                    // duplicate log entry for id 5.
                    foreach (var catGroup in groupedCats)
                    {
                        var firstCat = catGroup.FirstOrDefault();
                        if (firstCat != null)
                        {
                            cats.Add(firstCat);
                        }

                        if (catGroup.Count() > 1)
                        {
                            var logMessage = $"Category Duplicates for CategoryId = {firstCat.CategoryId}";
                            Logger.Instance.SendLog(logMessage, "DespatchAdviceViewModel.ValidateCategoryDuplicates()");
                        }
                    }

                    return cats;
                }
                else
                {
                    var logMessage = $"Categories Missing for LocationId={details.LocalizationId}, ControlId={details.ControlId}, ObjectId={details.ObjectId}, QuestionId={details.QuestionsID}, QuestionName={details.QuestionName}";
                    Logger.Instance.SendLog(logMessage, "DespatchAdviceViewModel.ValidateCategoryDuplicates()");
                    return details.Categories;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                return details.Categories;
            }
        }

        /// <summary>
        /// Synchronizes the pending transactions
        /// </summary>
        private async Task OnSync()
        {
            // Synchronisation is serialised with its own semaphore, so it is independent of
            // loading. The pending count is recomputed even when synchronisation fails.
            transactionSemaphore.WaitOne();

            try
            {
                // The pending transactions are sent. The count is refreshed afterwards even if
                // sending throws.
                await OnSychronization();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            finally
            {
                UpdateTransactionsToSync();
                transactionSemaphore.Release();
            }
        }

        private async void OnSearch(bool force = false, bool ignoreDelay = false)
        {
            try
            {
                // Each keystroke cancels the pending delayed search, so only the last edit within
                // SEARCH_DELAY (500 ms) triggers a reload.
                lock (lockSearchObject)
                {
                    cts?.Cancel();
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                }

                // Only the continuation is tied to the token, so a cancelled search still waits
                // out its delay but then does not reload. Awaiting a cancelled continuation
                // throws, which ends in the catch below and is written only to the console.
                // Example: typing "A" and then "AB" within 500 ms reloads once, for "AB".
                await Task.Delay(ignoreDelay ? 0 : SEARCH_DELAY)
                        .ContinueWith(t =>
                        {
                            // A null search text with no filters skips the reload unless force is
                            // set. Clearing the text to "" still reloads.
                            if ((searchText != null || SearchFilters.Any()) || force)
                            {
                                // Paging restarts and the list is replaced before the load is
                                // queued, as in the other reload paths.
                                currentLoadedPage = 0;
                                DespatchAdviceList = new ObservableCollection<DespatchAdviceModel>();
                                RunInAsync(LoadData);
                            }
                        }, cts.Token);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Guards the cancel, dispose and replace of cts when searches start on different threads.
        /// </summary>
        private readonly object lockSearchObject = new object();

        /// <summary>
        /// The pending count is always refreshed, but a sync starts only when no sync animation is
        /// running and the sync info is visible.
        /// </summary>
        public void ResumeSync()
        {
            try
            {
                UpdateTransactionsToSync();
                if (!IsAnimating && SyncInfoVisible)
                {
                    SyncCommand.Execute();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private void UpdateData()
        {
            try
            {
                if (DespatchAdviceList != null && DespatchAdviceList.Any())
                {
                    // Refreshes in place rather than reloading: it fetches everything already
                    // shown as one page starting at 0. For example, 3 loaded pages give a page
                    // size of 20 * 3 = 60 rows. Rows are matched to existing models by GSIN, so
                    // groups not already in the list are ignored.
                    var updateData = desadvRepository.GetAll(organizationId, 0, PAGE_SIZE * currentLoadedPage, selectedSortType?.SortType, SearchList, selectedFilterType?.FilterType, warehouse, selectedStatusType?.StatusType);

                    if (updateData != null && updateData.Any())
                    {
                        foreach (var updateDataItem in updateData)
                        {
                            var orderToUpdate = DespatchAdviceList.FirstOrDefault(x => x.Item.GSIN == updateDataItem.Key);
                            if (orderToUpdate != null)
                            {
                                // A matching row is updated in place, so its position and the
                                // loaded page count do not change.
                                orderToUpdate.Update(updateDataItem);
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

        private async void OnScannerCodeSearchMessage(ScannerCodeSearchMessage message)
        {
            // When a scan carries both SSCC and GTIN, the configured default scanner type decides
            // which is searched. With no default, the user is asked. The 1 s delay lets the
            // scanner screen close before the alert appears.
            if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("SSCC") && State.TradeItemElements.ContainsKey("GTIN")){
                if(defaultScannerType != null){
                    if(defaultScannerType == ScannerType.GTIN){
                        var gtin = State.TradeItemElements["GTIN"];
                        // Assigning SearchText starts the search, and the shared scan data is then
                        // cleared so a later message does not reuse it.
                        SearchText = gtin;
                        State.TradeItemElements?.Clear();
                    }
                    else if(defaultScannerType == ScannerType.SSCC){
                        var sscc = State.TradeItemElements["SSCC"];
                        SearchText = sscc;
                        isSSCCScanned = true;
                        State.TradeItemElements?.Clear();
                    }
                }
                else
                {
                    await Task.Delay(1000);
                    Notificator.ShowAlert("You want to use SSCC or GTIN to search?", "SSCC", "GTIN", () =>
                    {
                        // The first alert button picks SSCC and the second picks GTIN. Each
                        // callback reads the shared scan data when it runs and clears it
                        // afterwards.
                        var sscc = State.TradeItemElements["SSCC"];
                        SearchText = sscc;
                        isSSCCScanned = true;
                        State.TradeItemElements?.Clear();
                    }, () =>
                    {
                        var gtin = State.TradeItemElements["GTIN"];
                        SearchText = gtin;
                        State.TradeItemElements?.Clear();
                    });
                }
            }
            else if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("SSCC"))
            {

                // A scan with only an SSCC searches by it and arms the full-shipment prompt for
                // the next load.
                var sscc = State.TradeItemElements["SSCC"];
                SearchText = sscc;
                isSSCCScanned = true;
                State.TradeItemElements?.Clear();
            }
            else if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("GTIN"))
            {

                var gtin = State.TradeItemElements["GTIN"];
                SearchText = gtin;
                State.TradeItemElements?.Clear();
            }
            else
            {
                // Without parsed scan data, the raw scanned code is used as the search text.
                SearchText = message.ScannerCode;
                State.TradeItemElements?.Clear();
            }

            // The search bar is opened so the scanned text is visible.
            IsSearchOpen = true;
        }

        private async void OnBarCode(bool isASNScan = false)
        {
            // The organisation's PremiumScanner setting chooses the scanner. The premium scanner
            // is opened with its categories cleared, and its result comes back as a
            // ScannerCodeSearchMessage.
            bool customScanning = (await organizationRepository.GetOrganization()).PremiumScanner;
            if (customScanning)
            {
                State.PremiumScannerCategories = null;
                ShowViewModel<PremiumScannerViewModel>();
            }
            else
            {
                // The built-in scan publishes a non-empty code as a ScannerCodeSearchMessage,
                // which this view model handles through the same subscription. A cancelled or
                // empty scan does nothing.
                var code = (await scanner.ScanZXing())?.ResultText;

                if (!string.IsNullOrEmpty(code))
                {
                    Messenger.Publish(new ScannerCodeSearchMessage(this, code));
                }
            }
        }
        private void OnFilterOutDesAdv(IDespatchAdvice purchaseOrder)
        {
            try
            {
                // The item is hidden by adding a "!id" filter term, which is sent to the
                // repository with the other search terms.
                SearchFilters.Add(new CellSugestion(new Suggestion()
                {
                    Text = $"!{purchaseOrder.Item.ID}"
                }));

                RaisePropertyChanged(() => SearchFilters);


                // The row is hidden at once without starting a reload. The new "!id" term takes
                // effect on the next load, for example "!42" for ID 42.
                purchaseOrder.Item.IsHidden = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private void OnRemoveSearchFilter(CellSugestion searchFilter)
        {
            try
            {
                if (SearchFilters.Contains(searchFilter))
                {
                    SearchFilters.Remove(searchFilter);
                    RaisePropertyChanged(() => SearchFilters);
                    // Removing a term forces an immediate reload without the delay, even when no
                    // search text is left.
                    RunInAsync(() => OnSearch(true, true));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private void OnAddSearchFilter()
        {
            try
            {
                if (!string.IsNullOrEmpty(searchText) && !SearchFilters.Any(x => x.Text == searchText))
                {
                    SearchFilters.Add(new CellSugestion(new Suggestion()
                    {
                        Text = $"{searchText}"
                    }));

                    // The text is cleared through the field, so the setter's own delayed search
                    // does not start. A forced search runs at once instead.
                    searchText = string.Empty;
                    RaisePropertyChanged(() => SearchText);
                    RaisePropertyChanged(() => SearchFilters);
                    RunInAsync(() => OnSearch(true, true));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Selects the filter type
        /// </summary>
        /// <value>The select filter command.</value>
        private MvxCommand<PurchaseOrderFilterType> selectFilterCommand;
        public MvxCommand<PurchaseOrderFilterType> SelectFilterCommand
        {
            get
            {
                // The command is created on first access and reused. An unknown filter type is
                // ignored, and a known one goes through the SelectedFilterType setter, which
                // reloads when the choice changes.
                selectFilterCommand = selectFilterCommand ?? new MvxCommand<PurchaseOrderFilterType>((param) =>
                {
                    var poFilterType = FilterTypeList.FirstOrDefault(x => x.FilterType == param);
                    if (poFilterType != null)
                    {
                        SelectedFilterType = poFilterType;
                    }
                });
                return selectFilterCommand;
            }
        }

        private MvxCommand addSearchFilterCommand;
        public MvxCommand AddSearchFilterCommand
        {
            get
            {
                // Commands are created once per instance and cached in their fields, so the view
                // binds to the same instance each time.
                addSearchFilterCommand = addSearchFilterCommand ?? new MvxCommand(OnAddSearchFilter);
                return addSearchFilterCommand;
            }
        }

        private MvxCommand<CellSugestion> removeSearchFilterCommand;
        public MvxCommand<CellSugestion> RemoveSearchFilterCommand
        {
            get
            {
                removeSearchFilterCommand = removeSearchFilterCommand ?? new MvxCommand<CellSugestion>(OnRemoveSearchFilter);
                return removeSearchFilterCommand;
            }
        }

        private MvxCommand scanCommand;
        public MvxCommand ScanCommand
        {
            get
            {
                scanCommand = scanCommand ?? new MvxCommand(() =>
                {
                    // The scan runs as async void, so the command returns before the scan
                    // finishes.
                    OnBarCode();
                });
                return scanCommand;
            }
        }

        private MvxCommand syncCommand;
        public MvxCommand SyncCommand
        {
            get
            {
                // Each execution runs OnSync in the background. Concurrent executions wait in turn
                // on transactionSemaphore.
                syncCommand = syncCommand ?? new MvxCommand(() =>
                {
                    RunInAsync(OnSync);
                });
                return syncCommand;
            }
        }

        private MvxCommand loadNextPageCommand;

        public MvxCommand LoadNextPageCommand
        {
            get
            {
                // Loads the page after the ones already shown, continuing from currentLoadedPage,
                // under the same lock as every other load.
                loadNextPageCommand = loadNextPageCommand ?? new MvxCommand(() =>
                {
                    RunInAsync(LoadData);
                });
                return loadNextPageCommand;
            }
        }

        private MvxCommand refreshPurchaseOrdersCommand;

        public MvxCommand RefreshPurchaseOrdersCommand
        {
            get
            {
                refreshPurchaseOrdersCommand = refreshPurchaseOrdersCommand ?? new MvxCommand(async () =>
                {
                    // Ends the pull-to-refresh spinner at once. Master data is fetched only after
                    // confirmation.
                    IsRefreshing = false;
                    await Task.Delay(SEARCH_DELAY);
                    Notificator.ShowAlert("Are you sure you want to refresh master data?", "No", "Yes", null, () =>
                    {
                        RunInAsync(FetchMasterData);
                    });
                });
                return refreshPurchaseOrdersCommand;
            }
        }


        private List<DespatchAdviceSortModel> sortTypeList;
        private DespatchAdviceSortModel selectedSortType;

        private List<PurchaseOrderFilterModel> filterTypeList;
        private PurchaseOrderFilterModel selectedFilterType;

        private bool isSearch;
        private bool isScanner;
        private bool isFilter;
        private bool isSort;
        private bool isSearchOpen = false;
        private bool hasNextPage = false;
        private bool isSortSelecting = false;
        private bool isStatusTypeSelecting = false;
        private string searchText;

        /// <summary>
        /// These tokens are static, so every instance shares them. That is why OnCreate removes an
        /// existing subscription before subscribing again.
        /// </summary>
        private static MvxSubscriptionToken loadNexPageMessageMessageToken;
        private static MvxSubscriptionToken issueCreationMessageToken;
        private static MvxSubscriptionToken goodsReceiptCreationMessageToken;
        private static MvxSubscriptionToken confirmOrderLineMessageToken;
        private static MvxSubscriptionToken confirmOrderMessageToken;
        private static MvxSubscriptionToken selectOrderMessageToken;
        private static MvxSubscriptionToken scannerCodeSearchMessageToken;
        private static MvxSubscriptionToken filterOutOrderMessageToken;

        /// <summary>
        /// Per-instance flag set by the first LoadData, so configs are loaded once for each
        /// instance of this view model.
        /// </summary>
        private bool loadedConfigs = false;

        private ITemporaryRepository temporaryRepository;
        private IDeviceInformation deviceInformation;
        private IScanner scanner;

        private List<OrderStatusTypeModel> statusTypeList;
        private OrderStatusTypeModel selectedStatusType;

        private bool isRefreshing;
    }
}
