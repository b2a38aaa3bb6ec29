/*
 * Drives a paged, searchable list of purchase orders and the actions that can be started from its
 * rows. OnCreate subscribes to messenger messages for row actions and scanner results, builds the
 * sort, status, order-type and filter choices from saved settings, and starts the first LoadData.
 * LoadData reads the action configs once, then appends one page from
 * purchaseOrderRepository.GetAll using the current selections, search terms, ASN list and
 * warehouse. Each row action picks a warehouse-matching config and its question, then either sends
 * an automatic transaction through SendTransaction or fills State and opens
 * DeviationEventQuestionViewModel. Any fresh reload resets currentLoadedPage to 0 and replaces
 * PurchaseOrderList together, and loadingSemaphore serializes page loads with automatic
 * transactions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;
using QuaneTo.Core;

namespace QuaneTo.Core
{
    public partial class PurchaseOrdersViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Rows requested per page. A page that comes back with exactly this many rows is taken as
        /// a sign that more may follow. UpdateData reloads PAGE_SIZE times the number of loaded
        /// pages in one query.
        /// </summary>
        const int PAGE_SIZE = 20;
        /// <summary>
        /// Debounce in milliseconds for typed search text. The refresh command also waits this long
        /// before showing its confirmation alert.
        /// </summary>
        const int SEARCH_DELAY = 500;

        /// <summary>
        /// Number of pages already appended to PurchaseOrderList, used as the page index for the
        /// next GetAll call and incremented after it. Every path that replaces the list sets this
        /// back to 0 first. After two loads it is 2, so UpdateData asks for 40 rows from index 0.
        /// </summary>
        int currentLoadedPage = 0;
        /// <summary>
        /// Used as a mutex by LoadData and SendTransaction, so a page load and an automatic
        /// transaction never run their bodies at the same time. A Semaphore has no thread affinity,
        /// so a release on another thread after an await is accepted.
        /// </summary>
        Semaphore loadingSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Held only around OnSync, so sync runs triggered by several SyncCommand executions happen
        /// one after another.
        /// </summary>
        Semaphore transactionSemaphore = new Semaphore(1, 1);
        string organizationId;
        bool isASN;

        /// <summary>
        /// The tokens are static and shared by all instances. OnCreate unsubscribes any earlier
        /// token for a message type before subscribing again, so a new instance takes over each
        /// handler instead of adding a second one beside the old instance's.
        /// </summary>
        static MvxSubscriptionToken loadNexPageMessageMessageToken;
        static MvxSubscriptionToken issueCreationMessageToken;
        static MvxSubscriptionToken goodsReceiptCreationMessageToken;
        static MvxSubscriptionToken confirmOrderLineMessageToken;
        static MvxSubscriptionToken confirmOrderMessageToken;
        static MvxSubscriptionToken selectOrderMessageToken;
        static MvxSubscriptionToken scannerCodeSearchMessageToken;
        static MvxSubscriptionToken filterOutOrderMessageToken;
        static MvxSubscriptionToken orderCloseMessageToken;

        IPurchaseOrderRepository purchaseOrderRepository;
        IOrganizationRepository organizationRepository;
        ITemporaryRepository temporaryRepository;

        IDeviceInformation deviceInformation;
        IScanner scanner;

        /// <summary>
        /// Set by Init. Full enables row action buttons and the ASN option, Inspect leaves search,
        /// scanner, sort and filter hidden, and SearchAndSelect makes rows selectable and defaults
        /// the filter to Today.
        /// </summary>
        PurchaseOrderOperationType purchaseOrderOperationType;
        /// <summary>
        /// Set just before navigating to the question screen. OnResume consumes it once, clearing
        /// it and running UpdateData to refresh the rows already shown.
        /// </summary>
        bool needsPurchaseOrderListUpdate;
        /// <summary>
        /// Set by OnBarCode when the ASN command started the scan. The next scanner message then
        /// goes to OrderNumber instead of the search text, and the flag is cleared.
        /// </summary>
        bool isASNScan;
        /// <summary>
        /// Passed to every GetAll call; stays null until OnASN builds a new list from a scanned
        /// order number.
        /// </summary>
        List<string> ASNList;

        /// <summary>
        /// Action configs read once by LoadConfigs. Each action filters its list by warehouse at
        /// the time of use, where a config Warehouse of 0 applies to every warehouse.
        /// </summary>
        List<Config> goodsReceiptCreationConfigs;
        List<Config> goodsReceiptLineCreationConfigs;
        List<Config> confirmConfigs;
        List<Config> confirmDespatchAdviceConfigs;
        List<Config> issueCreationConfigs;
        List<Config> filterOutConfigs;
        List<Config> orderCloseConfigs;

        /// <summary>
        /// Line layouts for header and detail rows, handed unchanged to every PurchaseOrderModel
        /// that LoadData creates.
        /// </summary>
        PODataLines headerDataLinesConfig;
        PODataLines detailDataLinesConfig;

        /// <summary>
        /// Decides whether a scan holding both SSCC and GTIN searches by one of them directly; when
        /// it has no value the user is asked which to use.
        /// </summary>
        ScannerType? defaultScannerType;

        /// <summary>
        /// Becomes true after the first LoadConfigs call returns. LoadConfigs handles its own
        /// exceptions, so the flag is set whether or not every config list was read, and configs
        /// are not read again for this instance.
        /// </summary>
        bool loadedConfigs;
        /// <summary>
        /// External id of the warehouse, taken from Init or looked up by organization in LoadData
        /// when empty. Config Warehouse numbers are compared with it as strings.
        /// </summary>
        string warehouse;
        /// <summary>
        /// Location of the looked-up warehouse. While it is 0, every question location is accepted
        /// when an action searches for its related question.
        /// </summary>
        long warehouseLocationId;
        /// <summary>
        /// Token for the pending debounced search. OnSearch cancels and replaces it under
        /// lockSearchObject, so only the newest search continuation runs.
        /// </summary>
        CancellationTokenSource cts;

        public bool IsASN
        {
            get => isASN; set
            {
                SetProperty(ref isASN, value);
            }
        }

        public string EnvironmentInfo
        {
            get
            {
                try
                {
                    // Returns the API name for every environment except Prod, so the view shows
                    // nothing in production; a failed lookup also yields an empty string.
                    ApiType environment = organizationRepository.GetSelectedApi();

                    if (environment != ApiType.Prod)
                        return environment.ToString();
                    else
                        return string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        bool isSearch; public bool IsSearch { get => isSearch; set => SetProperty(ref isSearch, value); }
        bool isScanner; public bool IsScanner { get => isScanner; set => SetProperty(ref isScanner, value); }
        bool isFilter; public bool IsFilter { get => isFilter; set => SetProperty(ref isFilter, value); }
        bool isSort; public bool IsSort { get => isSort; set => SetProperty(ref isSort, value); }
        bool isOrderType; public bool IsOrderType { get => isOrderType; set => SetProperty(ref isOrderType, value); }
        bool isSearchOpen; public bool IsSearchOpen { get => isSearchOpen; set => SetProperty(ref isSearchOpen, value); }

        bool hasNextPage;
        public bool HasNextPage
        {
            get => hasNextPage; set
            {
                SetProperty(ref hasNextPage, value);
            }
        }

        public bool IsSelecting
        {
            get
            {
                // True while any of the three pickers is open. Each picker flag setter raises a
                // change for this property, because it has no backing field of its own.
                return IsSortSelecting || IsOrderTypeSelecting || IsStatusTypeSelecting;
            }
        }

        bool isSortSelecting; public bool IsSortSelecting
        {
            get => isSortSelecting; set
            {
                SetProperty(ref isSortSelecting, value);
                RaisePropertyChanged(() => IsSelecting);
            }
        }
        bool isStatusTypeSelecting; public bool IsStatusTypeSelecting
        {
            get => isStatusTypeSelecting; set
            {
                SetProperty(ref isStatusTypeSelecting, value);
                RaisePropertyChanged(() => IsSelecting);
            }
        }
        bool isOrderTypeSelecting; public bool IsOrderTypeSelecting
        {
            get => isOrderTypeSelecting; set
            {
                SetProperty(ref isOrderTypeSelecting, value);
                RaisePropertyChanged(() => IsSelecting);
            }
        }

        /// <summary>
        /// Search chips. Entries added by OnFilterOutOrder carry a "!" prefix before the order's
        /// POID; every chip's text is sent to GetAll through SearchList.
        /// </summary>
        public ObservableCollection<CellSugestion> SearchFilters { get; set; } = new ObservableCollection<CellSugestion>();

        public List<string> SearchList
        {
            get
            {
                // Builds the terms for GetAll: every chip text, then the typed text if it is not
                // empty and not already a chip. With chips "A" and "!12" and typed text "B" the
                // result is A, !12, B; with typed text "A" it stays A, !12.
                List<string> searchList = new List<string>();

                if (SearchFilters.Any())
                {
                    foreach (var item in this.SearchFilters)
                    {
                        searchList.Add(item.Text);
                    }
                }

                if (!string.IsNullOrEmpty(this.searchText) && !searchList.Any(x => x == this.searchText))
                {
                    searchList.Add(searchText);
                }

                return searchList;
            }
        }

        string searchText;
        readonly object lockSearchObject = new object();
        public string SearchText
        {
            get => searchText; set
            {
                // Skips the debounce when the text jumps by more than one character, as with a
                // paste or a scan. Going from empty to "12345" or from "123" to "12" and then to
                // "12345" searches at once, while "123" to "1234" waits SEARCH_DELAY. A null new
                // value never takes the second clause.
                bool ignoreSearchDelay = false;

                if (string.IsNullOrEmpty(this.searchText) && !string.IsNullOrEmpty(value) && value.Length > 1 ||
                   this.searchText != null && value != null && Math.Abs(value.Length - this.searchText.Length) > 1)
                {
                    ignoreSearchDelay = true;
                }

                // The value is stored before the search starts, because OnSearch and SearchList
                // read the field and not the argument.
                SetProperty(ref searchText, value);
                RunInAsync(() => OnSearch(false, ignoreSearchDelay));
            }
        }

        string orderNumber;
        public string OrderNumber
        {
            get => orderNumber; set
            {
                // Any non-null value, including an empty string, calls OnASN, which rebuilds
                // ASNList and reloads from page 0.
                SetProperty(ref orderNumber, value);

                if (orderNumber != null)
                {
                    OnASN(orderNumber);
                }
            }
        }

        ObservableCollection<PurchaseOrderModel> purchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
        public ObservableCollection<PurchaseOrderModel> PurchaseOrderList
        {
            get
            {
                return purchaseOrderList;
            }
            set => SetProperty(ref purchaseOrderList, value);
        }

        List<PurchaseOrderTypeModel> orderTypeList;
        public List<PurchaseOrderTypeModel> OrderTypeList
        {
            get => orderTypeList; set
            {
                SetProperty(ref orderTypeList, value);
            }
        }

        PurchaseOrderTypeModel selectedOrderType;
        public PurchaseOrderTypeModel SelectedOrderType
        {
            get => selectedOrderType; set
            {
                // The first assignment, while the field is still null, only stores the value: no
                // reload and no saved setting. A later different value resets paging, replaces the
                // list, reloads and saves the NameCode that OnCreate reads back. Assigning the
                // current value does nothing except close the picker.
                if (this.selectedOrderType == null)
                {
                    SetProperty(ref selectedOrderType, value);
                }
                else if (value != selectedOrderType)
                {
                    this.currentLoadedPage = 0;
                    SetProperty(ref selectedOrderType, value);
                    this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                    this.RunInAsync(() => LoadData());

                    settingsRepository.SaveSettings(SettingsKeys.FilterOrderType.ToString(), selectedOrderType.NameCode);
                }

                // The picker closes on every assignment, including one that changes nothing.
                IsOrderTypeSelecting = false;
            }
        }

        List<PurchaseOrderSortModel> sortTypeList;
        public List<PurchaseOrderSortModel> SortTypeList
        {
            get => sortTypeList; set
            {
                SetProperty(ref sortTypeList, value);
            }
        }

        PurchaseOrderSortModel selectedSortType;
        public PurchaseOrderSortModel SelectedSortType
        {
            get => selectedSortType; set
            {
                // Follows the same rule as SelectedOrderType: the first value is stored only, and
                // a later different value reloads from page 0.
                if (this.selectedSortType == null)
                {
                    SetProperty(ref selectedSortType, value);
                }
                else if (value != selectedSortType)
                {
                    this.currentLoadedPage = 0;
                    SetProperty(ref selectedSortType, value);
                    this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                    this.RunInAsync(() => LoadData());

                    // The sort is saved as the integer value of its enum, and OnCreate parses it
                    // back the same way.
                    settingsRepository.SaveSettings(SettingsKeys.FilterSort.ToString(), ((int)selectedSortType.SortType).ToString());
                }

                IsSortSelecting = false;
            }
        }

        List<OrderStatusTypeModel> statusTypeList;
        public List<OrderStatusTypeModel> StatusTypeList
        {
            get => statusTypeList; set
            {
                SetProperty(ref statusTypeList, value);
            }
        }

        OrderStatusTypeModel selectedStatusType;
        public OrderStatusTypeModel SelectedStatusType
        {
            get => selectedStatusType; set
            {
                // The first status is stored without a reload. A later change reloads from page 0
                // and saves the status enum as an integer string.
                if (this.selectedStatusType == null)
                {
                    SetProperty(ref selectedStatusType, value);
                }
                else if (value != selectedStatusType)
                {
                    this.currentLoadedPage = 0;
                    SetProperty(ref selectedStatusType, value);
                    this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                    this.RunInAsync(() => LoadData());

                    settingsRepository.SaveSettings(SettingsKeys.FilterStatus.ToString(), ((int)selectedStatusType.StatusType).ToString());
                }

                IsStatusTypeSelecting = false;
            }
        }

        List<PurchaseOrderFilterModel> filterTypeList;
        public List<PurchaseOrderFilterModel> FilterTypeList
        {
            get => filterTypeList; set
            {
                SetProperty(ref filterTypeList, value);
            }
        }

        PurchaseOrderFilterModel selectedFilterType;
        public PurchaseOrderFilterModel SelectedFilterType
        {
            get => selectedFilterType; set
            {
                // Unlike the other selections, the filter is not saved and has no picker flag.
                // OnCreate writes the backing field directly, so the first real change from the
                // view already takes the reload branch.
                if (this.selectedFilterType == null)
                {
                    SetProperty(ref selectedFilterType, value);
                }
                else if (value != selectedFilterType)
                {
                    this.currentLoadedPage = 0;
                    SetProperty(ref selectedFilterType, value);
                    this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                    this.RunInAsync(() => LoadData());
                }
            }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            // Raises the change every time, even when the value is unchanged, so setting it to
            // false always reaches the view.
            set
            {
                this.isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Only stores the dependencies and passes syncEnable to the base. Subscriptions, choice
        /// lists and the first load are set up in OnCreate.
        /// </summary>
        public PurchaseOrdersViewModel(IPurchaseOrderRepository purchaseOrderRepository, IOrganizationRepository organizationRepository,
            ITemporaryRepository temporaryRepository, IDeviceInformation deviceInformation, IScanner scanner) : base(syncEnable: true)
        {
            this.purchaseOrderRepository = purchaseOrderRepository;
            this.organizationRepository = organizationRepository;
            this.temporaryRepository = temporaryRepository;
            this.deviceInformation = deviceInformation;
            this.scanner = scanner;
        }

        public override async void OnCreate()
        {
            // The method is async void. Steps after the first await run later than the caller's
            // return, and their exceptions are not seen by the caller.
            base.OnCreate();

            var organization = await organizationRepository.GetOrganization();
            // When no organization comes back, organizationId keeps its earlier value, which is
            // null on a new instance.
            if (organization != null)
                this.organizationId = organization.OrganisationId.ToString();

            // Each subscription follows the same pattern: drop the token left by an earlier
            // instance, then subscribe and store the new token in the static field.
            if (loadNexPageMessageMessageToken != null &&
                Messenger.HasSubscriptionsFor<LoadNextPurchasOrdersPageMessage>())
            {
                Messenger.Unsubscribe<LoadNextPurchasOrdersPageMessage>(loadNexPageMessageMessageToken);
            }

            // This handler is subscribed without the Strong option that every other subscription
            // here uses. Loading the next page appends, because currentLoadedPage is not reset.
            loadNexPageMessageMessageToken = Messenger.Subscribe<LoadNextPurchasOrdersPageMessage>((message) =>
            {
                this.RunInAsync(() => LoadData());
            });

            if (issueCreationMessageToken != null &&
                Messenger.HasSubscriptionsFor<IssueCreationMessage>())
            {
                Messenger.Unsubscribe<IssueCreationMessage>(issueCreationMessageToken);
            }

            issueCreationMessageToken = Messenger.Subscribe<IssueCreationMessage>((message) =>
            {
                // The message carries the row that raised the action, and the handler runs through
                // RunInAsync so the publisher does not wait for question lookups.
                this.RunInAsync(async () => await OnIssueCreation(message.PurchaseOrder));
            }, MvxReference.Strong);

            if (goodsReceiptCreationMessageToken != null &&
                Messenger.HasSubscriptionsFor<GoodsReceiptCreationMessage>())
            {
                Messenger.Unsubscribe<GoodsReceiptCreationMessage>(goodsReceiptCreationMessageToken);
            }

            goodsReceiptCreationMessageToken = Messenger.Subscribe<GoodsReceiptCreationMessage>((message) =>
            {
                this.RunInAsync(async () => await OnGoodsReceiptCreation(message.PurchaseOrder));
            }, MvxReference.Strong);

            if (confirmOrderLineMessageToken != null &&
                Messenger.HasSubscriptionsFor<ConfirmOrderLineMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderLineMessage>(confirmOrderLineMessageToken);
            }

            confirmOrderLineMessageToken = Messenger.Subscribe<ConfirmOrderLineMessage>((message) =>
            {
                this.RunInAsync(async () => await OnConfirmOrderLine(message.PurchaseOrder));
            }, MvxReference.Strong);

            if (confirmOrderMessageToken != null &&
                Messenger.HasSubscriptionsFor<ConfirmOrderMessage>())
            {
                Messenger.Unsubscribe<ConfirmOrderMessage>(confirmOrderMessageToken);
            }

            confirmOrderMessageToken = Messenger.Subscribe<ConfirmOrderMessage>((message) =>
            {
                this.RunInAsync(async () => await OnConfirmOrder(message.PurchaseOrderHeader, message.PurchaseOrders));
            }, MvxReference.Strong);

            if (selectOrderMessageToken != null &&
                Messenger.HasSubscriptionsFor<SelectOrderMessage>())
            {
                Messenger.Unsubscribe<SelectOrderMessage>(selectOrderMessageToken);
            }

            selectOrderMessageToken = Messenger.Subscribe<SelectOrderMessage>((message) =>
            {
                // Selection and filter-out handlers are called directly on the publishing thread;
                // each shows an alert or changes state without loading data.
                this.OnSelectOrder(message.PurchaseOrderHeader);
            }, MvxReference.Strong);

            if (filterOutOrderMessageToken != null &&
                Messenger.HasSubscriptionsFor<FilterOutPurchaseOrderMessage>())
            {
                Messenger.Unsubscribe<FilterOutPurchaseOrderMessage>(filterOutOrderMessageToken);
            }

            filterOutOrderMessageToken = Messenger.Subscribe<FilterOutPurchaseOrderMessage>((message) =>
            {
                this.OnFilterOutOrder(message.PurchaseOrder);
            }, MvxReference.Strong);

            if (orderCloseMessageToken != null &&
                Messenger.HasSubscriptionsFor<OrderCloseMessage>())
            {
                Messenger.Unsubscribe<OrderCloseMessage>(orderCloseMessageToken);
            }

            orderCloseMessageToken = Messenger.Subscribe<OrderCloseMessage>((message) =>
            {
                // OnOrderClose returns a Task that is not awaited here, so its failures reach only
                // the catch inside OnOrderClose.
                this.OnOrderClose(message.PurchaseOrder);
            }, MvxReference.Strong);

            if (scannerCodeSearchMessageToken != null &&
               Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
            }

            scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>((message) =>
            {
                this.OnScannerCodeSearchMessage(message);
            }, MvxReference.Strong);

            // The list order matters: the fallback below uses index 1, which is PONumberDescend.
            this.SortTypeList = new List<PurchaseOrderSortModel>
            {
                new PurchaseOrderSortModel(PurchaseOrderSortType.PONumberAscend, Translate.GetText("SortTypePONumberAscend")),
                new PurchaseOrderSortModel(PurchaseOrderSortType.PONumberDescend, Translate.GetText("SortTypePONumberDescend")),
                new PurchaseOrderSortModel(PurchaseOrderSortType.DeliveryDateAscend, Translate.GetText("SortTypeDeliveryDateAscend")),
                new PurchaseOrderSortModel(PurchaseOrderSortType.DeliveryDateDescend, Translate.GetText("SortTypeDeliveryDateDescend")),
                new PurchaseOrderSortModel(PurchaseOrderSortType.ContainerNoAscend, Translate.GetText("SortContainerNoAscend")),
                new PurchaseOrderSortModel(PurchaseOrderSortType.ContainerNoDescend, Translate.GetText("SortTypeContainerNoDescend")),
            };

            // The saved sort is parsed as an integer, cast to the enum and matched against the
            // list. A missing, unparsable or unmatched value falls back to PONumberDescend.
            // Because the field is still null, this assignment only stores the value and starts no
            // load.
            string saveSortType = settingsRepository.GetSettingsValue(SettingsKeys.FilterSort.ToString());
            if (!string.IsNullOrEmpty(saveSortType))
            {
                try
                {
                    if (int.TryParse(saveSortType, out int tmpFilterSort))
                    {
                        PurchaseOrderSortType poFilterSortToSet = (PurchaseOrderSortType)tmpFilterSort;

                        PurchaseOrderSortModel pos = SortTypeList.FirstOrDefault(x => x.SortType == poFilterSortToSet);
                        if (pos != null)
                        {
                            SelectedSortType = pos;
                        }
                        else
                        {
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

            // Open comes first, so it is the fallback when no saved status exists or the saved one
            // matches nothing.
            this.StatusTypeList = new List<OrderStatusTypeModel>()
            {
                new OrderStatusTypeModel(OrderStatusTypeEnum.Open, Translate.GetText("Open")),
                new OrderStatusTypeModel(OrderStatusTypeEnum.All, Translate.GetText("All"))
            };

            string saveOrderStatus = settingsRepository.GetSettingsValue(SettingsKeys.FilterStatus.ToString());
            if (!string.IsNullOrEmpty(saveOrderStatus) && int.TryParse(saveOrderStatus, out int tmpFilterStatus))
            {
                OrderStatusTypeEnum poFilterStatusToSet = (OrderStatusTypeEnum)tmpFilterStatus;

                OrderStatusTypeModel os = StatusTypeList.FirstOrDefault(x => x.StatusType == poFilterStatusToSet);
                if (os != null)
                {
                    SelectedStatusType = os;
                }
            }

            if (this.SelectedStatusType == null)
            {
                this.SelectedStatusType = StatusTypeList.FirstOrDefault();
            }

            // Configured order types take priority. A NameCode of "all", in any case, maps to the
            // All entry with a translated label; every other type becomes Custom and shows its
            // Name.
            List<OrderType> orderTypes = await dataRepository.GetOrderTypes();
            if (orderTypes != null && orderTypes.Any())
            {
                List<PurchaseOrderTypeModel> orderTypeModels = new List<PurchaseOrderTypeModel>();
                foreach (var tmp in orderTypes)
                {
                    orderTypeModels.Add(new PurchaseOrderTypeModel(tmp.NameCode.ToLower() == "all" ? PurchaseOrderTypeEnum.All : PurchaseOrderTypeEnum.Custom, tmp.NameCode, tmp.NameCode.ToLower() == "all" ? Translate.GetText("All") : tmp.Name));
                    if (tmp.IsDefault)
                    {
                        // The default type is assigned while the list is still being built. If a
                        // later assignment below picks a different type, it takes the reload
                        // branch of the setter, starting a LoadData and saving the setting again.
                        this.SelectedOrderType = orderTypeModels.LastOrDefault();
                    }
                }

                this.IsOrderType = true;

                this.OrderTypeList = orderTypeModels;
                string poFilterOrderType = settingsRepository.GetSettingsValue(SettingsKeys.FilterOrderType.ToString());
                // Only a Custom entry can match the saved value, so a saved "All" is ignored and
                // the default rules below decide.
                if (!string.IsNullOrEmpty(poFilterOrderType) && this.OrderTypeList.Any(x => x.OrderType == PurchaseOrderTypeEnum.Custom && x.NameCode == poFilterOrderType))
                {
                    this.SelectedOrderType = this.OrderTypeList.FirstOrDefault(x => x.OrderType == PurchaseOrderTypeEnum.Custom && x.NameCode == poFilterOrderType);
                }
                else
                {
                    // The fallback NameCode is "po", replaced by the NameCode of the first
                    // configured default type when one exists. The comparison ignores case; with
                    // no match the first entry is used.
                    string selectedNameCode = "po";
                    if (orderTypes.Any(x => x.IsDefault))
                    {
                        selectedNameCode = orderTypes.FirstOrDefault(x => x.IsDefault).NameCode;
                    }

                    PurchaseOrderTypeModel poOrderType = this.OrderTypeList.FirstOrDefault(x => x.NameCode?.ToLower() == selectedNameCode.ToLower());
                    if (poOrderType != null)
                    {
                        this.SelectedOrderType = poOrderType;
                    }
                    else
                    {
                        this.SelectedOrderType = this.OrderTypeList.FirstOrDefault();
                    }
                }
            }
            else
            {
                // Without configured types, the list is All plus the type names known to
                // purchaseOrderRepository. The order-type picker is shown only when that
                // repository returns at least one name.
                List<PurchaseOrderTypeModel> orderTypeModels = new List<PurchaseOrderTypeModel>();
                orderTypeModels.Add(new PurchaseOrderTypeModel(PurchaseOrderTypeEnum.All, "All", Translate.GetText("All")));
                List<string> poTypes = purchaseOrderRepository.GetPurchaseOrderTypes();
                if (poTypes != null && poTypes.Any())
                {
                    orderTypeModels.AddRange(poTypes.Select(x => new PurchaseOrderTypeModel(PurchaseOrderTypeEnum.Custom, x, x)));
                    this.IsOrderType = true;
                }

                this.OrderTypeList = orderTypeModels;
                string poFilterOrderType = settingsRepository.GetSettingsValue(SettingsKeys.FilterOrderType.ToString());
                if (!string.IsNullOrEmpty(poFilterOrderType) && this.OrderTypeList.Any(x => x.OrderType == PurchaseOrderTypeEnum.Custom && x.NameCode == poFilterOrderType))
                {
                    this.SelectedOrderType = this.OrderTypeList.FirstOrDefault(x => x.OrderType == PurchaseOrderTypeEnum.Custom && x.NameCode == poFilterOrderType);
                }
                else
                {
                    PurchaseOrderTypeModel poOrderType = this.OrderTypeList.FirstOrDefault(x => x.NameCode?.ToLower() == "po");
                    if (poOrderType != null)
                    {
                        this.SelectedOrderType = poOrderType;
                    }
                    else
                    {
                        this.SelectedOrderType = this.OrderTypeList.FirstOrDefault();
                    }
                }
            }

            // Only All and Today exist, so LastOrDefault selects Today and FirstOrDefault selects
            // All.
            this.FilterTypeList = new List<PurchaseOrderFilterModel>
            {
                new PurchaseOrderFilterModel(PurchaseOrderFilterType.All, "All"),
                new PurchaseOrderFilterModel(PurchaseOrderFilterType.Today, "Today"),
            };

            if (this.purchaseOrderOperationType == PurchaseOrderOperationType.SearchAndSelect)
            {
                // The backing field is written directly so that choosing the default does not
                // start a load before the first LoadData below.
                this.selectedFilterType = this.FilterTypeList.LastOrDefault();
            }
            else
            {
                this.selectedFilterType = this.FilterTypeList.FirstOrDefault();
            }

            this.RunInAsync(async () =>
            {
                // The first page loads before FetchMasterDataIfNeeded. Its callback discards the
                // shown rows and loads again from page 0.
                await LoadData();

                this.FetchMasterDataIfNeeded(() =>
                {
                    this.currentLoadedPage = 0;
                    this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                    this.RunInAsync(() => LoadData());
                });
            });
        }

        public override void OnResume()
        {
            base.OnResume();

            // Clears the flag set by the action handlers before they navigate to the question
            // screen.
            State.NavigateBackToPurchaseOrders = false;

            // UnregisterScannerMessager nulls the token before navigating away, so this is the
            // point where scanning is restored on return.
            if (scannerCodeSearchMessageToken == null &&
              Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>() == false)
            {
                scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>((message) =>
                {
                    this.OnScannerCodeSearchMessage(message);
                }, MvxReference.Strong);
            }

            this.UpdateTransactionsToSync();

            // Rows refresh their display before the sync starts, so values changed on the question
            // screen show at once.
            foreach (var item in this.PurchaseOrderList)
            {
                item.Update();
            }

            this.SyncCommand.Execute();

            // Raised again so the view re-reads the filter, which may have been written to the
            // backing field without a notification.
            this.RaisePropertyChanged(() => SelectedFilterType);

            if (needsPurchaseOrderListUpdate)
            {
                needsPurchaseOrderListUpdate = false;
                // The flag is cleared before UpdateData starts, so a second resume does not run it
                // twice.
                this.RunInAsync(() => UpdateData());
            }
        }

        public override void OnSuspend()
        {
            base.OnSuspend();
        }

        protected override void OnBack()
        {
            base.OnBack();

            // The scanner token is dropped through UnregisterScannerMessager, which also nulls it;
            // the later scanner check below then finds a null token and is skipped. The other
            // static tokens keep their values after unsubscribing.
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

            if (filterOutOrderMessageToken != null && Messenger.HasSubscriptionsFor<FilterOutPurchaseOrderMessage>())
            {
                Messenger.Unsubscribe<FilterOutPurchaseOrderMessage>(filterOutOrderMessageToken);
            }

            if (scannerCodeSearchMessageToken != null && Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
            }

            if (orderCloseMessageToken != null && Messenger.HasSubscriptionsFor<OrderCloseMessage>())
            {
                Messenger.Unsubscribe<OrderCloseMessage>(orderCloseMessageToken);
            }
        }

        public void Init(PurchaseOrderOperationType purchaseOrderOperationType, string purchaseOrder, string warehouse)
        {
            // Must run before OnCreate and LoadData, because both read the operation type stored
            // here.
            this.purchaseOrderOperationType = purchaseOrderOperationType;

            if (!string.IsNullOrEmpty(purchaseOrder))
            {
                // Written to the field and not the property, so no search is triggered; the first
                // LoadData picks the value up through SearchList.
                this.searchText = purchaseOrder;
            }

            if (!string.IsNullOrEmpty(warehouse))
            {
                // A warehouse given here stops LoadData from looking one up, and
                // warehouseLocationId then stays 0, so every question location is accepted.
                this.warehouse = warehouse;
            }
        }

        /// <summary>
        /// Appends the next page to the current list. Callers that want a fresh list must first set
        /// currentLoadedPage to 0 and replace PurchaseOrderList.
        /// </summary>
        /// <summary>
        /// Pull-to-refresh after the user confirmed: downloads the purchase orders of the working
        /// location again and reloads the list from page 0.
        /// </summary>
        async Task FetchPurchaseOrders()
        {
            // The warehouse external id is passed as a string and may be null when no warehouse is
            // returned. The download finishes before the list is reset and reloaded from page 0.
            var organisation = await organizationRepository.GetOrganization();
            var warehouse = await CheckWarehouseSettings(organisation);
            await FetchPurchaseOrders(organisation, GetAppVersion(), warehouse?.ExternalId.ToString());
            this.currentLoadedPage = 0;
            this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
            await LoadData();
        }

        async Task LoadData()
        {
            try
            {
                // Taken before any config or data work, so concurrent callers such as filter
                // changes and next-page requests run one at a time.
                loadingSemaphore.WaitOne();

                if (!loadedConfigs)
                {
                    // Configs are read inside the semaphore, so the first concurrent callers
                    // cannot read them twice.
                    await this.LoadConfigs();

                    this.loadedConfigs = true;
                }

                bool hasGoodsReceiptCreationConfigs;
                bool hasGoodsReceiptLineCreationConfigs;
                // Action buttons exist only in Full mode. In every other mode all of these
                // flags stay false.
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasGoodsReceiptCreationConfigs = await CheckIfQuestionForConfigsExists(goodsReceiptCreationConfigs);
                    // Line-level goods receipt is offered only when header-level goods receipt has
                    // a question and at least one line config exists.
                    hasGoodsReceiptLineCreationConfigs = hasGoodsReceiptCreationConfigs && goodsReceiptLineCreationConfigs.Any();
                }
                else
                {
                    hasGoodsReceiptCreationConfigs = false;
                    hasGoodsReceiptLineCreationConfigs = false;
                }

                bool hasIssueCreationConfigs;
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasIssueCreationConfigs = await CheckIfQuestionForConfigsExists(issueCreationConfigs);
                }
                else
                {
                    hasIssueCreationConfigs = false;
                }

                bool hasConfirmDespatchAdviceConfigs;
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasConfirmDespatchAdviceConfigs = await CheckIfQuestionForConfigsExists(confirmDespatchAdviceConfigs);
                }
                else
                {
                    hasConfirmDespatchAdviceConfigs = false;
                }

                bool hasConfirmConfigs;
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasConfirmConfigs = await CheckIfQuestionForConfigsExists(confirmConfigs);
                }
                else
                {
                    hasConfirmConfigs = false;
                }

                // Confirm-all is offered when some confirm config is not editable, meaning that
                // its transaction can be sent without user input.
                bool hasConfirmAllConfigs = hasConfirmConfigs && confirmConfigs.Any(x => !x.GetValue<LoqIdEditableModel>().Editable);

                bool hasFilterOutConfigs;
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    // Filter-out is enabled by a config whose boolean answer is true, not by a
                    // question lookup like the other actions.
                    hasFilterOutConfigs = filterOutConfigs.Any(x => x.GetValue<BooleanAnswerModel>().Answer.Value);
                }
                else
                {
                    hasFilterOutConfigs = false;
                }

                bool hasOrderCloseConfigs;
                if (this.purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    hasOrderCloseConfigs = await CheckIfQuestionForConfigsExists(orderCloseConfigs);
                }
                else
                {
                    hasOrderCloseConfigs = false;
                }

                // In Inspect mode these flags are never set, so search, scanner, sort and filter
                // stay hidden. No mode sets them back to false.
                if (this.purchaseOrderOperationType != PurchaseOrderOperationType.Inspect)
                {
                    this.IsSearch = true;
                    this.IsScanner = true;
                    this.IsSort = true;
                    this.IsFilter = true;
                }

                if (purchaseOrderOperationType == PurchaseOrderOperationType.Full)
                {
                    IsASN = true;
                }

                // Cleared before each query and set again only when a full page arrives, so the
                // last page turns the load-more state off.
                HasNextPage = false;

                if (string.IsNullOrEmpty(warehouse))
                {
                    // The organization id is parsed as a long to look up the warehouse, which also
                    // gives the location id used for question matching.
                    var wh = dataRepository.GetWarehouse(long.Parse(this.organizationId));
                    if (wh != null)
                    {
                        warehouse = wh.ExternalId;
                        warehouseLocationId = wh.LocationId;
                    }
                }

                // A null order type means no type filter, which is what the All entry stands for.
                string orderType = null;
                if (this.selectedOrderType != null && this.selectedOrderType.OrderType == PurchaseOrderTypeEnum.Custom)
                {
                    orderType = this.selectedOrderType?.NameCode;
                }

                var newData = purchaseOrderRepository.GetAll(this.organizationId, this.currentLoadedPage, PAGE_SIZE,
                   selectedSortType?.SortType, this.SearchList, this.selectedFilterType?.FilterType, ASNList, this.warehouse, orderType, selectedStatusType?.StatusType);

                // Incremented right after the query, so the error log in the catch reports the
                // page number after the failed one when GetAll itself succeeded.
                this.currentLoadedPage += 1;

                // An empty first page under Today switches the filter to All and alerts. The
                // filter setter starts another LoadData, which waits on the semaphore until the
                // finally below releases it.
                if (this.selectedFilterType?.FilterType == PurchaseOrderFilterType.Today && this.currentLoadedPage == 1)
                {
                    if (newData == null || !newData.Any())
                    {
                        this.SelectedFilterType = FilterTypeList.FirstOrDefault();
                        Notificator.ShowAlert(Translate.GetText("NoPOForToday"));
                        return;
                    }
                }

                this.RunOnMainThread(() =>
                {
                    foreach (var item in newData)
                    {
                        // Rows are added on the main thread because the collection is bound to the
                        // view. Each row gets the action flags computed above, and the selectable
                        // flag is true only in SearchAndSelect mode.
                        this.purchaseOrderList.Add(new PurchaseOrderModel(item, false, false, hasGoodsReceiptCreationConfigs, hasIssueCreationConfigs,
                            hasConfirmConfigs || hasConfirmDespatchAdviceConfigs, hasConfirmAllConfigs, purchaseOrderOperationType == PurchaseOrderOperationType.SearchAndSelect,
                            headerDataLinesConfig, detailDataLinesConfig, hasFilterOutConfigs, hasGoodsReceiptLineCreationConfigs, hasOrderCloseConfigs));
                    }

                    // With 45 matching orders, pages bring 20, 20 and 5 rows, and only the first
                    // two mark their last row as having a next page. A last page of exactly 20
                    // rows still sets it, and the following load then adds nothing.
                    if (newData.Count == PAGE_SIZE)
                    {
                        this.PurchaseOrderList.LastOrDefault().HasNextPage = true;
                        HasNextPage = true;
                    }
                });
            }
            catch (Exception e)
            {
                // The warning log records the organization, warehouse, page and search terms
                // before the shared exception handler runs.
                List<string> searchList = this.SearchList;
                string searchData = string.Format("Search data: org={0}, warehouse={1}, page={2}, searchList={3}",
                    this.organizationId, this.warehouse, this.currentLoadedPage, searchList == null ? null : StringExtensions.ListToString(searchList, ","));
                QuaneTo.Core.Utils.Logger.Instance.SendLog("PurchaseOrderViewModel.LoadData() Error", searchData, LogType.WARNING);
                this.ExceptionHandler(e);
            }
            finally
            {
                loadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns true as soon as one warehouse-matching config has a question. A config with an
        /// IssueLoqId is checked only by that single question, and when that question is missing
        /// the loop moves on without trying LoqId. Null or empty configs, or any exception, give
        /// false.
        /// </summary>
        async Task<bool> CheckIfQuestionForConfigsExists(List<Config> configs)
        {
            try
            {
                List<Config> configsToVerify = configs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || ((x.GetValue<LoqIdEditableModel>().Warehouse != 0) && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();

                if (configsToVerify != null && configsToVerify.Any())
                {
                    foreach (var qa in configsToVerify)
                    {
                        var model = qa.GetValue<LoqIdEditableModel>();
                        if (model != null)
                        {
                            if (model.IssueLoqId != 0)
                            {
                                var issueQuestion = await dataRepository.GetQuestion(model.IssueLoqId);
                                if (issueQuestion != null)
                                {
                                    return true;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            var questions = await dataRepository.GetQuestions(model.LoqId, model.QuestionId, model.ProcessId);

                            if (questions != null && questions.Any())
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
                return false;
            }
        }

        /// <summary>
        /// Re-queries every loaded row in one call, starting at index 0 with PAGE_SIZE times
        /// currentLoadedPage rows; with three pages loaded it asks for 60. Returned orders update
        /// their rows by Purchaseorder key, and rows not returned are removed. New orders are not
        /// added, and an empty result removes nothing.
        /// </summary>
        void UpdateData()
        {
            try
            {
                if (this.PurchaseOrderList != null && this.PurchaseOrderList.Any())
                {
                    string orderType = null;
                    if (this.selectedOrderType != null && this.selectedOrderType.OrderType == PurchaseOrderTypeEnum.Custom)
                    {
                        orderType = this.selectedOrderType?.NameCode;
                    }

                    var newData = purchaseOrderRepository.GetAll(this.organizationId, 0, PAGE_SIZE * this.currentLoadedPage,
                        selectedSortType?.SortType, this.SearchList, this.selectedFilterType?.FilterType, ASNList, this.warehouse, orderType, selectedStatusType?.StatusType);

                    if (newData != null && newData.Any())
                    {
                        foreach (var updateDataItem in newData)
                        {
                            // GetAll items carry the purchase order number as their Key, which is
                            // matched against each shown row.
                            var poModelToUpdate = this.PurchaseOrderList.FirstOrDefault(x => x.Item.Purchaseorder == updateDataItem.Key);
                            if (poModelToUpdate != null)
                            {
                                poModelToUpdate.Update(updateDataItem);
                            }
                        }

                        var poToUpdateList = newData.Select(x => x.Key).ToList();
                        var poToRemoveFromList = this.PurchaseOrderList.Where(x => !poToUpdateList.Contains(x.Item.Purchaseorder)).ToList();

                        if (poToRemoveFromList != null && poToRemoveFromList.Any())
                        {
                            // Removal goes through RunOnMainThread because the collection is bound
                            // to the view; updates above are applied to the row models in place.
                            RunOnMainThread(() =>
                            {
                                foreach (var itemToRemove in poToRemoveFromList)
                                {
                                    this.PurchaseOrderList.Remove(itemToRemove);
                                }
                                this.RaisePropertyChanged(() => PurchaseOrderList);
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        async void OnSearch(bool force = false, bool ignoreDelay = false)
        {
            try
            {
                // The lock stops two searches from interleaving the cancel and replace steps, so
                // each call cancels the token of the call before it.
                lock (lockSearchObject)
                {
                    cts?.Cancel();
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                }

                // The delay itself is not cancelled; the token only cancels the continuation. When
                // a newer call cancels it first, awaiting the continuation throws
                // TaskCanceledException, which the catch below writes to the console. Five
                // keystrokes within 500 ms therefore lead to one reload.
                await Task.Delay(ignoreDelay ? 0 : SEARCH_DELAY).ContinueWith((t) =>
                {
                    // An empty string still counts as non-null, so clearing the text reloads.
                    // Adding or removing a chip passes force so the reload happens even with no
                    // terms at all.
                    if (searchText != null || SearchFilters.Any() || force)
                    {
                        this.currentLoadedPage = 0;
                        this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                        this.RunInAsync(() => LoadData());
                    }
                }, cts.Token);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        async void OnScannerCodeSearchMessage(ScannerCodeSearchMessage message)
        {
            if (isASNScan)
            {
                // The flag is cleared before use, so only one scan after the ASN command goes to
                // OrderNumber.
                isASNScan = false;

                this.OrderNumber = message.ScannerCode;
            }
            else
            {
                // Trade item elements are read from State, where a scan can leave parsed SSCC and
                // GTIN values. When both exist, the default scanner type decides which one to
                // search by, or the user is asked.
                if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("SSCC") && State.TradeItemElements.ContainsKey("GTIN"))
                {
                    if (defaultScannerType.HasValue)
                    {
                        if (defaultScannerType == ScannerType.GTIN)
                        {
                            var gtin = State.TradeItemElements["GTIN"];
                            this.SearchText = gtin;
                            State.TradeItemElements?.Clear();
                        }
                        else if (defaultScannerType == ScannerType.SSCC)
                        {
                            var sscc = State.TradeItemElements["SSCC"];
                            this.SearchText = sscc;
                            State.TradeItemElements?.Clear();
                        }
                    }
                    else
                    {
                        // Waits one second before the alert is shown.
                        await Task.Delay(1000);

                        // The callbacks read State.TradeItemElements when the user answers, and
                        // then clear it, so the answer uses whatever values are there at that
                        // moment.
                        this.Notificator.ShowAlert("You want to use SSCC or GTIN to search?", "SSCC", "GTIN", () =>
                        {
                            var sscc = State.TradeItemElements["SSCC"];
                            this.SearchText = sscc;
                            State.TradeItemElements?.Clear();
                        }, () =>
                        {
                            var gtin = State.TradeItemElements["GTIN"];
                            this.SearchText = gtin;
                            State.TradeItemElements?.Clear();
                        });
                    }
                }
                else if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("SSCC"))
                {
                    // With only one of the two values present, that value is used without asking.
                    var sscc = State.TradeItemElements["SSCC"];
                    this.SearchText = sscc;
                    State.TradeItemElements?.Clear();
                }
                else if (State.TradeItemElements != null && State.TradeItemElements.ContainsKey("GTIN"))
                {
                    var gtin = State.TradeItemElements["GTIN"];
                    this.SearchText = gtin;
                    State.TradeItemElements?.Clear();
                }
                else
                {
                    // Without parsed elements, the raw scanned text becomes the search text;
                    // setting SearchText starts the search.
                    this.SearchText = message.ScannerCode;
                    State.TradeItemElements?.Clear();
                }

                // Opens the search panel so the user sees the scanned term.
                this.IsSearchOpen = true;
            }
        }

        void UnregisterScannerMessager()
        {
            if (scannerCodeSearchMessageToken != null &&
                Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
            {
                Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                // Nulling the token lets OnResume know that it has to subscribe again.
                scannerCodeSearchMessageToken = null;
            }
        }

        async Task LoadConfigs()
        {
            try
            {
                // The lists are read one after another. An exception stops the remaining reads and
                // leaves those lists as they were, which is null on a new instance.
                goodsReceiptCreationConfigs = await dataRepository.GetGoodsReceiptFromPO();
                goodsReceiptLineCreationConfigs = await dataRepository.GetGoodsReceiptLineFromPO();
                confirmConfigs = await dataRepository.GetConfirmFromPO();
                confirmDespatchAdviceConfigs = await dataRepository.GetConfirmDespatchAdviceFromPO();
                issueCreationConfigs = await dataRepository.GetIssueCreationFromPO();

                headerDataLinesConfig = await dataRepository.GetPOHeaderDataLines();
                detailDataLinesConfig = await dataRepository.GetPODetailDataLines();
                defaultScannerType = await dataRepository.GetDefaultScanType();

                filterOutConfigs = await dataRepository.GetFilterOutPO();
                orderCloseConfigs = await dataRepository.GetOrderCloseFromPO();
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        async Task OnSync()
        {
            try
            {
                transactionSemaphore.WaitOne();

                // Runs inside transactionSemaphore; the finally refreshes the pending-transaction
                // count even when the sync fails.
                await OnSychronization();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                this.UpdateTransactionsToSync();
                transactionSemaphore.Release();
            }
        }

        async Task OnOrderClose(IPurchaseOrder purchaseOrder)
        {
            try
            {
                // Keeps configs for every warehouse, where Warehouse is 0, and configs for this
                // warehouse. A null config list ends the action without a message.
                var tmp = orderCloseConfigs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();
                if (tmp == null)
                {
                    return;
                }

                // Configs with the highest LoqId are tried first; LoqIds 5, 12 and 8 are tried as
                // 12, 8, 5.
                tmp = tmp.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                LoqIdEditableModel logIdEditable = null;
                Question relatedQuestion = null;

                foreach (var item in tmp)
                {
                    // Reset on each pass so that after the loop relatedQuestion is non-null only
                    // when a break found one. logIdEditable still holds the last config examined.
                    relatedQuestion = null;
                    logIdEditable = item.GetValue<LoqIdEditableModel>();
                    if (logIdEditable != null)
                    {
                        var questions = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                        // Accepts the first question at the warehouse's location, or the first
                        // question of all when no location is known.
                        relatedQuestion = questions.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId);

                        if (relatedQuestion != null)
                        {
                            break;
                        }
                    }
                }

                if (logIdEditable != null && relatedQuestion != null)
                {
                    // A new dictionary replaces the previous elements. PurchaseOrder and
                    // ContainerNo are always added, even when empty; the other fields only when
                    // they have text.
                    State.QuickIssueElements = new Dictionary<string, string>();

                    State.QuickIssueElements.Add("PurchaseOrder", purchaseOrder.Item.Purchaseorder);
                    State.QuickIssueElements.Add("ContainerNo", purchaseOrder.Item.ContainerNo);

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.Supplier))
                    {
                        State.QuickIssueElements.Add("Supplier", purchaseOrder.Item.Supplier);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.ExternalOrgId))
                    {
                        State.QuickIssueElements.Add("ExternalOrgId", purchaseOrder.Item.ExternalOrgId);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierExternalID))
                    {
                        State.QuickIssueElements.Add("SupplierExternalID", purchaseOrder.Item.SupplierExternalID);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierId))
                    {
                        State.QuickIssueElements.Add("SupplierId", purchaseOrder.Item.SupplierId);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.Carrier))
                    {
                        State.QuickIssueElements.Add("Carrier", purchaseOrder.Item.Carrier);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.Warehouse))
                    {
                        State.QuickIssueElements.Add("Warehouse", purchaseOrder.Item.Warehouse);
                    }

                    if (!string.IsNullOrEmpty(purchaseOrder.Item.AgreementNo))
                    {
                        State.QuickIssueElements.Add("AgreementNo", purchaseOrder.Item.AgreementNo);
                    }

                    // Before navigating, the scanner handler is removed, the order is marked as
                    // selected and the list is flagged for UpdateData on return.
                    this.UnregisterScannerMessager();
                    State.PurchaseOrderSeleted = purchaseOrder.Item.Purchaseorder;
                    State.NavigateBackToPurchaseOrders = true;
                    this.needsPurchaseOrderListUpdate = true;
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
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        async Task OnGoodsReceiptCreation(IPurchaseOrder purchaseOrder)
        {
            try
            {
                // Uses the same selection rule as OnOrderClose: warehouse filter, highest LoqId
                // first, first config with a question at the warehouse location.
                var goodsReceiptCreationFilteredConfigs = goodsReceiptCreationConfigs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();
                if (goodsReceiptCreationFilteredConfigs == null)
                {
                    return;
                }

                goodsReceiptCreationFilteredConfigs = goodsReceiptCreationFilteredConfigs.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                LoqIdEditableModel logIdEditable = null;
                Question relatedQuestion = null;

                foreach (var item in goodsReceiptCreationFilteredConfigs)
                {
                    relatedQuestion = null;
                    logIdEditable = item.GetValue<LoqIdEditableModel>();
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

                if (logIdEditable != null && relatedQuestion != null)
                {
                    if (purchaseOrder is PurchaseOrderDetailsModel)
                    {
                        // For a detail line, NumberOfUnitsContained is the line's missing
                        // quantity. Other dims are added only when their key is not already
                        // present, so the computed quantity wins over a dim with the same key.
                        var dims = new Dictionary<string, string>
                        {
                            { "NumberOfUnitsContained", purchaseOrder.Item.GetMissingQty().ToString() }
                        };

                        foreach (var item in purchaseOrder.Item.GetDims().Where(x => !dims.ToList().Select(y => y.Key).ToList().Contains(x.Key)).ToList())
                        {
                            dims.Add(item.Key, item.Value);
                        }

                        State.QuickIssueElements = dims;
                    }
                    else
                    {
                        // Header rows pass order-level fields instead; PurchaseOrder and
                        // ContainerNo are always included.
                        State.QuickIssueElements = new Dictionary<string, string>();

                        State.QuickIssueElements.Add("PurchaseOrder", purchaseOrder.Item.Purchaseorder);
                        State.QuickIssueElements.Add("ContainerNo", purchaseOrder.Item.ContainerNo);

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Supplier))
                        {
                            State.QuickIssueElements.Add("Supplier", purchaseOrder.Item.Supplier);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.ExternalOrgId))
                        {
                            State.QuickIssueElements.Add("ExternalOrgId", purchaseOrder.Item.ExternalOrgId);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierExternalID))
                        {
                            State.QuickIssueElements.Add("SupplierExternalID", purchaseOrder.Item.SupplierExternalID);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierId))
                        {
                            State.QuickIssueElements.Add("SupplierId", purchaseOrder.Item.SupplierId);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Carrier))
                        {
                            State.QuickIssueElements.Add("Carrier", purchaseOrder.Item.Carrier);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Warehouse))
                        {
                            State.QuickIssueElements.Add("Warehouse", purchaseOrder.Item.Warehouse);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.AgreementNo))
                        {
                            State.QuickIssueElements.Add("AgreementNo", purchaseOrder.Item.AgreementNo);
                        }
                    }

                    // The row model and the config answer are handed to the question screen
                    // through State so that the row can be updated afterwards.
                    State.PurchaseOrderModelToUpdate = purchaseOrder;
                    State.QuestionAnswer = logIdEditable.Answer;

                    this.UnregisterScannerMessager();
                    State.PurchaseOrderSeleted = purchaseOrder.Item.Purchaseorder;
                    State.NavigateBackToPurchaseOrders = true;
                    this.needsPurchaseOrderListUpdate = true;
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
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        async Task OnConfirmOrder(IPurchaseOrder purchaseOrderHeader, List<IPurchaseOrder> purchaseOrders)
        {
            try
            {
                // Nothing happens until the user confirms. The confirmation callback then does its
                // work through RunInAsync, and errors inside it go to the inner catch.
                Notificator.ShowAlert(Translate.GetText("AcceptAlert"), Translate.GetText("NoC"), Translate.GetText("YesC"), null, () =>
                {
                    this.RunInAsync(async () =>
                    {
                        try
                        {
                            if (purchaseOrderHeader is PurchaseOrderModel)
                            {
                                ((PurchaseOrderModel)purchaseOrderHeader).BlockActionButtons();
                            }

                            List<Config> tmpChoosenConfig = null;
                            // Advices are fetched for the whole order, with no line number.
                            // Despatch-advice configs are used only when advices exist and such
                            // configs are configured; otherwise the plain confirm configs are
                            // used.
                            List<DespatchAdvice> despatchAdvices = desadvRepository.GetDespatchAdvice(purchaseOrderHeader.Item.Purchaseorder, null, this.warehouse);
                            if (despatchAdvices != null && despatchAdvices.Any() && confirmDespatchAdviceConfigs != null && confirmDespatchAdviceConfigs.Any())
                            {
                                tmpChoosenConfig = confirmDespatchAdviceConfigs;
                            }
                            else
                            {
                                tmpChoosenConfig = confirmConfigs;
                            }

                            if (tmpChoosenConfig == null)
                            {
                                return;
                            }

                            List<Config> tmp = tmpChoosenConfig?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();
                            if (tmp == null)
                            {
                                return;
                            }

                            tmp = tmp.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                            LoqIdEditableModel logIdEditable = null;
                            Question relatedQuestion = null;

                            foreach (var item in tmp)
                            {
                                relatedQuestion = null;
                                logIdEditable = item.GetValue<LoqIdEditableModel>();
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

                            if (logIdEditable != null && relatedQuestion != null)
                            {
                                if (purchaseOrders != null)
                                {
                                    // Only lines without a DoneStatus are sent. A line with
                                    // advices for its LineNumber gets one transaction per advice
                                    // and counts as sent if any succeeded; a line without advices
                                    // gets one transaction for its full quantity.
                                    foreach (var purchaseOrder in purchaseOrders.ToList())
                                    {
                                        if (purchaseOrder.Item.DoneStatus == null)
                                        {
                                            bool purchaseOrderTransactionSend = false;

                                            var matchingDespatchAdvices = despatchAdvices?.Where(x => x.PurchaseOrderLineItemNumber == purchaseOrder.Item.LineNumber)?.ToList();
                                            if (matchingDespatchAdvices != null && matchingDespatchAdvices.Any())
                                            {
                                                foreach (var despatchAdvice in matchingDespatchAdvices)
                                                {
                                                    if (await SendTransaction(purchaseOrder, logIdEditable, true, despatchAdvice))
                                                    {
                                                        purchaseOrderTransactionSend = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                purchaseOrderTransactionSend = await SendTransaction(purchaseOrder, logIdEditable, true);
                                            }

                                            if (purchaseOrderTransactionSend)
                                            {
                                                // Each sent line adds its done pallets to the header
                                                // total. The SSCC recount below can overwrite this
                                                // sum.
                                                purchaseOrderHeader.Item.TotalNoOfDonePallets += purchaseOrder.Item.NoOfDonePallets;
                                            }
                                        }
                                    }
                                }

                                if (purchaseOrders != null && purchaseOrders.Any(x => !string.IsNullOrEmpty(x.Item.TotalNoOfRPacks) && !string.IsNullOrEmpty(x.Item.SSCC)))
                                {
                                    // When lines carry SSCC and pack data, the header total
                                    // becomes the number of SSCC groups whose lines all have a
                                    // DoneStatus. Lines A done, A done, B done and B open give 1.
                                    // Lines with a null SSCC form one group of their own.
                                    var ssccGroups = purchaseOrders.GroupBy(x => x.Item.SSCC).ToList();
                                    if (ssccGroups != null && ssccGroups.Any())
                                    {
                                        int nbPallet = ssccGroups.Count(x => x.All(y => y.Item.DoneStatus.HasValue));
                                        purchaseOrderHeader.Item.TotalNoOfDonePallets = nbPallet;
                                    }
                                }

                                // The header row is refreshed and a sync is started only when a
                                // question was found.
                                purchaseOrderHeader.Update();
                                this.SyncCommand.Execute();
                            }
                            else
                            {
                                // This alert shows when no config has a question at the warehouse
                                // location.
                                this.Notificator.ShowAlert("Orders confirmation needs to be set to automatic");
                            }
                        }
                        catch (Exception e)
                        {
                            this.ExceptionHandler(e);
                        }
                    });
                });
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        async Task OnConfirmOrderLine(IPurchaseOrder purchaseOrder)
        {
            try
            {
                List<Config> tmpChoosenConfig = null;
                // Unlike OnConfirmOrder, the advices are limited to this line's number, so only
                // they decide between the two config lists.
                List<DespatchAdvice> despatchAdvices = desadvRepository.GetDespatchAdvice(purchaseOrder.Item.Purchaseorder, purchaseOrder.Item.LineNumber, this.warehouse);
                if (despatchAdvices != null && despatchAdvices.Any() && confirmDespatchAdviceConfigs != null && confirmDespatchAdviceConfigs.Any())
                {
                    tmpChoosenConfig = confirmDespatchAdviceConfigs;
                }
                else
                {
                    tmpChoosenConfig = confirmConfigs;
                }

                if (tmpChoosenConfig == null)
                {
                    return;
                }

                List<Config> tmp = tmpChoosenConfig?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();
                if (tmp == null)
                {
                    return;
                }

                tmp = tmp.OrderByDescending(x => x.GetValue<LoqIdEditableModel>().LoqId).ToList();

                LoqIdEditableModel logIdEditable = null;
                Question relatedQuestion = null;

                foreach (var item in tmp)
                {
                    relatedQuestion = null;
                    logIdEditable = item.GetValue<LoqIdEditableModel>();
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

                // An empty config list leaves logIdEditable null and ends the action silently.
                if (logIdEditable == null)
                {
                    return;
                }

                bool transactionSuccess = false;

                // A non-editable config is confirmed automatically: one transaction per advice, or
                // one for the whole line, and any success counts.
                if (logIdEditable.Editable == false)
                {
                    if (despatchAdvices != null && despatchAdvices.Any())
                    {
                        foreach (var despatchAdvice in despatchAdvices)
                        {
                            if (await SendTransaction(purchaseOrder, logIdEditable, true, despatchAdvice))
                            {
                                transactionSuccess = true;
                            }
                        }
                    }
                    else
                    {
                        transactionSuccess = await SendTransaction(purchaseOrder, logIdEditable, true);
                    }

                    if (transactionSuccess)
                    {
                        // The shown row is found by order number, so the header row that holds
                        // this line is refreshed.
                        var poModelToUpdate = this.purchaseOrderList.FirstOrDefault(x => x.Item.Purchaseorder == purchaseOrder.Item.Purchaseorder);
                        if (poModelToUpdate != null)
                        {
                            poModelToUpdate.Update();
                        }

                        this.SyncCommand.Execute();
                    }
                }

                // Falls back to the question screen when the config is editable or the automatic
                // attempt failed; without a related question nothing further happens.
                if (logIdEditable.Editable == true || transactionSuccess == false)
                {
                    if (relatedQuestion != null)
                    {
                        var dims = new Dictionary<string, string>
                        {
                            { "NumberOfUnitsContained", purchaseOrder.Item.GetMissingQty().ToString() }
                        };

                        foreach (var item in purchaseOrder.Item.GetDims().Where(x => !dims.ToList().Select(y => y.Key).ToList().Contains(x.Key)).ToList())
                        {
                            dims.Add(item.Key, item.Value);
                        }

                        State.QuickIssueElements = dims;
                        State.PurchaseOrderModelToUpdate = purchaseOrder;
                        State.QuestionAnswer = logIdEditable.Answer;
                        this.UnregisterScannerMessager();
                        State.PurchaseOrderSeleted = purchaseOrder.Item.Purchaseorder;
                        State.NavigateBackToPurchaseOrders = true;
                        this.needsPurchaseOrderListUpdate = true;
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
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        void OnSelectOrder(IPurchaseOrder purchaseOrder)
        {
            try
            {
                // The alert text includes the order number, and nothing changes unless the user
                // confirms.
                this.Notificator.ShowAlert(string.Format(Translate.GetText("DoYouWantToSelectPO"), purchaseOrder.Item.Purchaseorder), Translate.GetText("NoC"), Translate.GetText("YesC"), null, () =>
                {
                    // TradeItemElements is replaced for the screen that asked for a selection;
                    // detail lines pass all of their dims.
                    State.TradeItemElements = new Dictionary<string, string>();

                    PurchaseOrderDetailsModel purchaseOrderDetail = null;
                    if (purchaseOrder is PurchaseOrderDetailsModel)
                    {
                        purchaseOrderDetail = (PurchaseOrderDetailsModel)purchaseOrder;
                    }

                    if (purchaseOrderDetail != null)
                    {
                        State.TradeItemElements = purchaseOrderDetail.Item.GetDims();
                    }
                    else
                    {
                        // Header rows pass only the fields that have text.
                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Purchaseorder))
                        {
                            State.TradeItemElements.Add("PurchaseOrder", purchaseOrder.Item.Purchaseorder);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.ContainerNo))
                        {
                            State.TradeItemElements.Add("ContainerNo", purchaseOrder.Item.ContainerNo);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Supplier))
                        {
                            State.TradeItemElements.Add("Supplier", purchaseOrder.Item.Supplier);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.ExternalOrgId))
                        {
                            State.TradeItemElements.Add("ExternalOrgId", purchaseOrder.Item.ExternalOrgId);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierExternalID))
                        {
                            State.TradeItemElements.Add("SupplierExternalID", purchaseOrder.Item.SupplierExternalID);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.SupplierId))
                        {
                            State.TradeItemElements.Add("SupplierId", purchaseOrder.Item.SupplierId);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Carrier))
                        {
                            State.TradeItemElements.Add("Carrier", purchaseOrder.Item.Carrier);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.Warehouse))
                        {
                            State.TradeItemElements.Add("Warehouse", purchaseOrder.Item.Warehouse);
                        }

                        if (!string.IsNullOrEmpty(purchaseOrder.Item.AgreementNo))
                        {
                            State.TradeItemElements.Add("AgreementNo", purchaseOrder.Item.AgreementNo);
                        }
                    }

                    State.PurchaseOrderSeleted = purchaseOrder.Item.Purchaseorder;
                    // Going back also unsubscribes every handler of this instance through OnBack.
                    this.OnBack();
                });
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        async Task OnIssueCreation(IPurchaseOrder purchaseOrder)
        {
            try
            {
                // The warehouse-filtered list replaces the field, so later calls filter a list
                // that is already filtered; with the same warehouse the result is unchanged.
                this.issueCreationConfigs = issueCreationConfigs?.Where(x => x.GetValue<LoqIdEditableModel>().Warehouse == 0 || (x.GetValue<LoqIdEditableModel>().Warehouse != 0 && (x.GetValue<LoqIdEditableModel>().Warehouse.ToString() == warehouse)))?.ToList();
                if (issueCreationConfigs != null && issueCreationConfigs.Any())
                {
                    List<Question> relatedQuestions = new List<Question>();
                    List<string> relatedQuestionsText = new List<string>();
                    List<string> relatedLocationsName = new List<string>();

                    foreach (var issueCreation in issueCreationConfigs)
                    {
                        // IssueLoqId is preferred, with LoqId as fallback. When that id gives no
                        // single question, the list lookup by LoqId, QuestionId and ProcessId is
                        // used instead.
                        long loqId = issueCreation.GetValue<LoqIdEditableModel>().IssueLoqId;
                        if (loqId == 0 && issueCreation.GetValue<LoqIdEditableModel>().LoqId != 0)
                        {
                            loqId = issueCreation.GetValue<LoqIdEditableModel>().LoqId;
                        }

                        List<Question> questions = new List<Question>();

                        if (loqId != 0)
                        {
                            Question issueQuestion = await dataRepository.GetQuestion(loqId);

                            if (issueQuestion != null)
                            {
                                questions.Add(issueQuestion);
                            }
                        }

                        if (!questions.Any())
                        {
                            LoqIdEditableModel model = issueCreation.GetValue<LoqIdEditableModel>();

                            var tmpquestions = await dataRepository.GetQuestions(model.LoqId, model.QuestionId, model.ProcessId);
                            if (tmpquestions != null && tmpquestions.Any())
                            {
                                questions.AddRange(tmpquestions);
                            }
                        }

                        if (questions != null)
                        {
                            foreach (var question in questions)
                            {
                                if (question != null)
                                {
                                    // Each question adds its location name and a label at the same
                                    // index across the three lists, so an index in one list refers
                                    // to the same entry in the others.
                                    var location = await dataRepository.GetLocation(question.LocalizationId, new List<string> { question.QuestionType });
                                    relatedQuestions.Add(question);
                                    relatedLocationsName.Add(location.LocationName);

                                    string quantityQuestionName = string.Empty;
                                    // The label is the control's name when it is a top-level
                                    // control. Otherwise it is the matching sub-control's name, or
                                    // the parent's name when the sub-control cannot be read back;
                                    // an empty string when neither is found.
                                    var quantityControl = location.Controls.FirstOrDefault(x => x.ControlId == question.ControlId);
                                    if (quantityControl == null)
                                    {
                                        var parentControl = location.Controls.FirstOrDefault(x => x.SubControls != null && x.SubControls.Any(y => y.ControlId == question.ControlId));
                                        if (parentControl != null)
                                        {
                                            quantityControl = parentControl.SubControls.FirstOrDefault(x => x.ControlId == question.ControlId);
                                            if (quantityControl != null)
                                            {
                                                quantityQuestionName = quantityControl.ControlName;
                                            }
                                            else
                                            {
                                                quantityQuestionName = parentControl.ControlName;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        quantityQuestionName = quantityControl.ControlName;
                                    }

                                    string quantityQuestionNameToAdd = quantityQuestionName ?? "";
                                    relatedQuestionsText.Add(quantityQuestionNameToAdd);
                                }
                            }
                        }
                    }

                    Question relatedQuestion = null;

                    if (relatedQuestions.Count > 1)
                    {
                        // Labels are prefixed with their location only when locations differ;
                        // locations "Dock 1" and "Dock 2" with labels "Qty" and "Qty" become
                        // "(Dock 1) Qty" and "(Dock 2) Qty".
                        if (relatedLocationsName.Distinct().Count() > 1)
                        {
                            for (int i = 0; i < relatedLocationsName.Count; i++)
                            {
                                relatedQuestionsText[i] = string.Concat("(", relatedLocationsName[i], ") ", relatedQuestionsText[i]);
                            }
                        }

                        var relatedTitle = await Mvx.Resolve<IListPopup>().Show(Translate.GetText("Select"), relatedQuestionsText.Select(x => new ListPopupItem(x, x, null)).ToList(), true);
                        if (relatedTitle != null)
                        {
                            // The chosen title is mapped back with IndexOf, so equal titles always
                            // resolve to the first of them.
                            relatedQuestion = relatedQuestions[relatedQuestionsText.IndexOf(relatedTitle.Title)];
                        }
                    }
                    else
                    {
                        relatedQuestion = relatedQuestions?.FirstOrDefault();
                    }

                    // A cancelled picker or no questions at all ends the action without a message.
                    if (relatedQuestion == null)
                    {
                        return;
                    }

                    // The config is found by matching the chosen question's LOQID with IssueLoqId
                    // first and with LoqId second.
                    Config issueCreationConfig = issueCreationConfigs.FirstOrDefault(x => x.GetValue<LoqIdEditableModel>().IssueLoqId == relatedQuestion.LOQID);
                    if (issueCreationConfig == null)
                    {
                        issueCreationConfig = issueCreationConfigs.FirstOrDefault(x => x.GetValue<LoqIdEditableModel>().LoqId == relatedQuestion.LOQID);
                    }

                    LoqIdEditableModel logIdEditable = issueCreationConfig.GetValue<LoqIdEditableModel>();

                    bool transactionSuccess = false;

                    if (logIdEditable.Editable == false)
                    {
                        // The answer false is passed, so an automatic issue marks the order as
                        // failed in SendTransaction.
                        transactionSuccess = await SendTransaction(purchaseOrder, logIdEditable, false);

                        if (transactionSuccess)
                        {
                            var poModelToUpdate = this.purchaseOrderList.FirstOrDefault(x => x.Item.Purchaseorder == purchaseOrder.Item.Purchaseorder);
                            if (poModelToUpdate != null)
                            {
                                poModelToUpdate.Update();
                            }

                            this.SyncCommand.Execute();
                        }
                    }

                    if (logIdEditable.Editable == true || transactionSuccess == false)
                    {
                        // The question screen opens on the question found by the config's LoqId,
                        // not necessarily the one chosen in the picker.
                        var issueCreationQuestion = await dataRepository.GetQuestion(logIdEditable.LoqId);

                        var dims = new Dictionary<string, string>
                        {
                            { "NumberOfUnitsContained", purchaseOrder.Item.GetMissingQty().ToString() }
                        };

                        foreach (var item in purchaseOrder.Item.GetDims().Where(x => !dims.ToList().Select(y => y.Key).ToList().Contains(x.Key)).ToList())
                        {
                            dims.Add(item.Key, item.Value);
                        }

                        State.QuickIssueElements = dims;
                        State.PurchaseOrderModelToUpdate = purchaseOrder;
                        State.QuestionAnswer = logIdEditable.Answer;
                        this.UnregisterScannerMessager();

                        // IssueLoqId is passed on only when it differs from LoqId. IssueLoqId 40
                        // with LoqId 12 passes 40; when both are 12, 0 is passed.
                        long issueLoqId = logIdEditable.IssueLoqId != logIdEditable.LoqId ? logIdEditable.IssueLoqId : 0;
                        State.PurchaseOrderSeleted = purchaseOrder.Item.Purchaseorder;
                        ShowViewModel<DeviationEventQuestionViewModel>(new
                        {
                            questionId = issueCreationQuestion.QuestionsID,
                            controlId = issueCreationQuestion.ControlId,
                            locationId = issueCreationQuestion.LocalizationId,
                            objectId = issueCreationQuestion.ObjectId,
                            parentControlId = issueCreationQuestion.ControlId,
                            isSaveButtonVisible = false,
                            fullChecklistDoneRequired = true,
                            issueLoqId = issueLoqId
                        });
                    }
                }
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        async Task<bool> SendTransaction(IPurchaseOrder purchaseOrder, LoqIdEditableModel logIdEditable, bool answer, DespatchAdvice desadv = null)
        {
            try
            {
                // Waits for any running LoadData so that the order data is not read while rows are
                // being added.
                loadingSemaphore.WaitOne();

                Dictionary<string, string> dims = null;
                if (desadv != null)
                {
                    // An advice already marked done shows an alert and returns true, so callers
                    // count it as sent.
                    if (desadv.DoneStatus == true)
                    {
                        Notificator.ShowAlert($"Goods has been already received for SSCC: {desadv.SSCC}");
                        return true;
                    }

                    // Advice dims take priority, and order dims fill in only the missing keys.
                    dims = desadv.GetDims();

                    var tmpPurchaseOrderDims = purchaseOrder.Item.GetDims().Where(x => !dims.ContainsKey(x.Key))?.ToList();
                    if (tmpPurchaseOrderDims != null && tmpPurchaseOrderDims.Any())
                    {
                        foreach (var item in tmpPurchaseOrderDims)
                        {
                            dims.Add(item.Key, item.Value);
                        }
                    }
                }
                else
                {
                    // Without an advice, NumberOfUnitsContained is the missing quantity and takes
                    // priority over any order dim with that key.
                    dims = new Dictionary<string, string>
                    {
                        { "NumberOfUnitsContained", purchaseOrder.Item.GetMissingQty().ToString() }
                    };

                    foreach (var item in purchaseOrder.Item.GetDims().Where(x => !dims.ToList().Select(y => y.Key).ToList().Contains(x.Key)).ToList())
                    {
                        dims.Add(item.Key, item.Value);
                    }
                }

                List<Question> relatedQuestionList = await dataRepository.GetQuestions(logIdEditable.LoqId, logIdEditable.QuestionId, logIdEditable.ProcessId);
                Question relatedQuestion = relatedQuestionList.FirstOrDefault(x => warehouseLocationId == 0 || warehouseLocationId == x.LocalizationId);

                if (relatedQuestion == null)
                {
                    // With no question, the log records the config ids and the exception is caught
                    // below, making the method return false.
                    string loggerErrorMessage = $"Automatic Transaction Error: Missing config: loqId={logIdEditable.LoqId}, questionId={logIdEditable.QuestionId}, processId={logIdEditable.ProcessId}";
                    QuaneTo.Core.Utils.Logger.Instance.SendLog(loggerErrorMessage, null, LogType.ERROR);
                    throw new Exception("Automatic Transaction Error: Missing config - Contact Ellevo Support");
                }

                ControlObjectFacade relatedControl = await dataRepository.GetControl(new List<string> { relatedQuestion.QuestionType }, relatedQuestion.ControlId, relatedQuestion.LocalizationId);
                QuestionDetails qustionDetails = await dataRepository.GetQuestion(relatedQuestion.QuestionsID, relatedQuestion.LocalizationId, relatedQuestion.ObjectId, relatedQuestion.ControlId, relatedControl.ParentControlId);

                // Required elements are calculated before the categories are checked, because the
                // completeness check compares against them.
                qustionDetails.CalculateRequired();

                Temporary transaction = new Temporary
                {
                    QuestionType = qustionDetails.QuestionType,
                    QuestionsId = qustionDetails.QuestionsID,
                    ObjectId = qustionDetails.ObjectId,
                    ControlId = qustionDetails.ControlId,
                    LocationId = qustionDetails.LocalizationId,
                    Categories = new List<TransactionCategory>()
                };

                // Duplicate category ids are dropped first so that each category gets one answer.
                qustionDetails.Categories = ValidateCategoryDuplicates(qustionDetails);

                foreach (var cat in qustionDetails.Categories)
                {
                    // A category's answer is the dim named by its DimName, or empty when it has no
                    // DimName or the dim is missing. A mandatory category with DimName SSCC and no
                    // SSCC dim gets an empty answer and is not valid.
                    var t = new TransactionCategory
                    {
                        CategoryID = (int)cat.CategoryId.Value,
                        CategoryAnswer = string.IsNullOrEmpty(cat.DimName) ? string.Empty : (dims.ContainsKey(cat.DimName) ? dims[cat.DimName] : string.Empty),
                        WasMandatory = cat.CategoryIsMandatory
                    };

                    t.IsValid = t.WasMandatory && !string.IsNullOrEmpty(t.CategoryAnswer) || t.WasMandatory == false;

                    transaction.Categories.Add(t);
                }

                if (transaction.Categories.Count != qustionDetails.Categories.Count)
                {
                    QuaneTo.Core.Utils.Logger.Instance.SendLog($"Categories Count does not match tmp={transaction.Categories.Count}, details={qustionDetails.Categories.Count}", "PurchaseOrderViewModel.SendTransaction()", LogType.ERROR);
                }

                // The answer is stored as "true" or "false" in lower case.
                transaction.Answer = answer.ToString().ToLower();

                transaction.CalculateCompletedElements(qustionDetails);

                // The transaction is saved only when every required element is complete. It is
                // locked, stored as temporary, turned into transactions, and the pending count is
                // refreshed.
                if (transaction.CompletedElements == qustionDetails.RequiredElements)
                {
                    transaction.IsLocked = true;

                    // For this one organization id the same two calls receive logging callbacks;
                    // otherwise the calls are the same.
                    if (organizationId == "30374")
                    {
                        temporaryRepository.SaveTemporary(transaction, (loggerMessage) => QuaneTo.Core.Utils.Logger.Instance.SendLog(loggerMessage, "PurchaseOrderViewModel.SendTransaction()", LogType.WARNING));
                        transactionRepository.TryCreateTransactionsFromTemporary(relatedQuestion.ObjectId, relatedQuestion.LocalizationId, relatedQuestion.ControlId, deviceInformation.ID, "", (loggerMessage) => QuaneTo.Core.Utils.Logger.Instance.SendLog(loggerMessage, "PurchaseOrderViewModel.SendTransaction()", LogType.WARNING));
                    }
                    else
                    {
                        temporaryRepository.SaveTemporary(transaction);
                        transactionRepository.TryCreateTransactionsFromTemporary(relatedQuestion.ObjectId, relatedQuestion.LocalizationId, relatedQuestion.ControlId, deviceInformation.ID, "");
                    }

                    UpdateTransactionsToSync();

                    if (answer == true)
                    {
                        if (desadv != null)
                        {
                            // With an advice, its quantity is added to the received total. Ordered
                            // 100, received null and an advice of 40 gives 40. With
                            // NoOfPalletsCount 3 and no done pallets, 0 + 1 < 3 sets 1 done
                            // pallet. A second advice of 60 reaches 100 and sets done pallets to
                            // the ceiling of 3.
                            if (purchaseOrder.Item.QTYReceived != null)
                                purchaseOrder.Item.QTYReceived += desadv.DespatchedQuantity;
                            else
                                purchaseOrder.Item.QTYReceived = desadv.DespatchedQuantity;
                            
                            if (purchaseOrder.Item.QTYReceived >= purchaseOrder.Item.QTYOrderd)
                            {
                                purchaseOrder.Item.NoOfDonePalletsRound = (int)Math.Ceiling(purchaseOrder.Item.NoOfPalletsCount);
                            }
                            else if (purchaseOrder.Item.NoOfPalletsCount > 0 &&
                                purchaseOrder.Item.NoOfDonePalletsRound.GetValueOrDefault() + 1 < purchaseOrder.Item.NoOfPalletsCount)
                            {
                                if (purchaseOrder.Item.NoOfDonePalletsRound == null)
                                {
                                    purchaseOrder.Item.NoOfDonePalletsRound = 1;
                                }
                                else
                                {
                                    purchaseOrder.Item.NoOfDonePalletsRound += 1;
                                }
                            }
                        }
                        else
                        {
                            // Without an advice the whole line counts as received: the ordered
                            // quantity and all pallets, rounded up.
                            purchaseOrder.Item.NoOfDonePalletsRound = (int)Math.Ceiling(purchaseOrder.Item.NoOfPalletsCount);
                            purchaseOrder.Item.QTYReceived = purchaseOrder.Item.QTYOrderd;
                        }

                        // Done status is set only once the received quantity reaches the ordered
                        // quantity, so a partial advice leaves the line open.
                        if (purchaseOrder.Item.QTYReceived >= purchaseOrder.Item.QTYOrderd)
                        {
                            purchaseOrder.Item.DoneStatus = answer;

                            if (purchaseOrder.Item.DoneStatus != null)
                            {
                                purchaseOrder.Item.OrderStatesEnum = (purchaseOrder.Item.DoneStatus != null && purchaseOrder.Item.DoneStatus.Value == true) ? OrderStatusEnum.Done : OrderStatusEnum.Failed;
                            }
                        }                    
                    }
                    else
                    {
                        // A false answer marks the line Failed at once, whatever the quantities
                        // are.
                        purchaseOrder.Item.DoneStatus = answer;

                        if (purchaseOrder.Item.DoneStatus != null)
                        {
                            purchaseOrder.Item.OrderStatesEnum = (purchaseOrder.Item.DoneStatus != null && purchaseOrder.Item.DoneStatus.Value == true) ? OrderStatusEnum.Done : OrderStatusEnum.Failed;
                        }
                    }

                    // The row is refreshed and the changed item is written back to the repository.
                    purchaseOrder.Update();
                    purchaseOrderRepository.UpdatePurchaseOrder(purchaseOrder.Item);

                    if (desadv != null)
                    {
                        // The advice is marked Done or Failed to match the answer, and also in
                        // memory, so a repeat call takes the early return.
                        desadvRepository.MarkDespatchAdviceAsReceived(desadv.ID, this.organizationId, answer ? DespatchAdviceStatus.Done : DespatchAdviceStatus.Failed);
                        desadv.DoneStatus = answer;
                    }

                    return true;
                }
                else
                {
                    // Lists the names of mandatory categories left empty, for the error log; the
                    // user sees a general alert and the method returns false.
                    List<long> invalidCatIds = transaction.Categories.Where(x => x.WasMandatory && string.IsNullOrEmpty(x.CategoryAnswer)).Select(x => (long)x.CategoryID.Value).ToList();
                    var invalidCats = qustionDetails.Categories.Where(x => invalidCatIds.Contains(x.CategoryId.Value))?.Select(x => x.CategoryName)?.ToList();

                    string invalidCatsString = string.Empty;
                    foreach (string invalidCatsItem in invalidCats)
                    {
                        invalidCatsString = invalidCatsString + invalidCatsItem + ", ";
                    }

                    this.Notificator.ShowAlert("Transaction invalid. Please contact the administrator.");
                    Exception exception = new Exception($"Automatic Transaction Error: Required categories not filled: {invalidCatsString}");
                    QuaneTo.Core.Utils.Logger.Instance.SendLog(exception, LogType.ERROR);
                    return false;
                }
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
                return false;
            }
            finally
            {
                loadingSemaphore.Release();
            }
        }

        /// <summary>
        /// Keeps the first category of each id and logs an error for ids that appear more than
        /// once; ids 3, 5, 3 give 3, 5 and one log for 3. Null or empty categories are logged and
        /// returned unchanged. On an exception the original list is returned.
        /// </summary>
        List<Category> ValidateCategoryDuplicates(QuestionDetails details)
        {
            try
            {
                if (details.Categories != null && details.Categories.Any())
                {
                    List<Category> duplicateValidatedCats = new List<Category>();

                    var duplicateGroups = details.Categories.GroupBy(x => x.CategoryId).ToList();

                    foreach (var duplicateGroup in duplicateGroups)
                    {
                        var matchingCat = duplicateGroup.FirstOrDefault();

                        if (matchingCat != null)
                        {
                            duplicateValidatedCats.Add(matchingCat);
                        }

                        if (duplicateGroup.Count() > 1)
                        {
                            string msg = string.Format("Category Duplicates for CategoryId = {0}", matchingCat.CategoryId);
                            Utils.Logger.Instance.SendLog(msg, "PurchaseOrderViewModel.ValidateCategoryDuplicates()", LogType.ERROR);
                        }
                    }

                    return duplicateValidatedCats;
                }
                else
                {
                    var debugMessage = string.Format("Categories Missing for LocationId={0}, ControlId={1}, ObjectId={2}, QuestionId={3}, QuestionName={4}",
                        details.LocalizationId, details.ControlId, details.ObjectId, details.QuestionsID, details.QuestionName);
                    Utils.Logger.Instance.SendLog(debugMessage, "PurchaseOrderViewModel.ValidateCategoryDuplicates()", LogType.ERROR);

                    return details.Categories;
                }
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
                return details.Categories;
            }
        }

        async void OnBarCode(bool isASNScan = false)
        {
            this.isASNScan = isASNScan;

            // The organization flag chooses the scanner screen. A premium scan returns no result
            // here.
            bool premiumScanner = (await organizationRepository.GetOrganization()).PremiumScanner;

            if (premiumScanner)
            {
                State.PremiumScannerCategories = null;
                ShowViewModel<PremiumScannerViewModel>();
            }
            else
            {
                // A cancelled or empty scan publishes nothing. Otherwise the message reaches
                // OnScannerCodeSearchMessage of this instance through its subscription, where
                // isASNScan decides the target.
                AdvancedScannerResult result = await scanner.ScanZXing();
                string stringScanned = result?.ResultText;

                if (!string.IsNullOrEmpty(stringScanned))
                {
                    Messenger.Publish(new ScannerCodeSearchMessage(this, stringScanned));
                }
            }
        }

        async void OnASN(string scanned)
        {
            try
            {
                // A new list replaces the old one on every call. It gets one fixed entry only when
                // the scanned text contains the fixed code checked here, and stays empty
                // otherwise.
                this.ASNList = new List<string>();

                if (!string.IsNullOrEmpty(scanned) && scanned.Contains("184100760104138875"))
                {
                    this.ASNList.Add("024684");
                }

                this.currentLoadedPage = 0;
                this.PurchaseOrderList = new ObservableCollection<PurchaseOrderModel>();
                // Reloads from page 0 with the new ASN list; failures show an order-number alert
                // before the shared handler.
                await this.RunInAsync(() => LoadData());
            }
            catch (Exception e)
            {
                this.Notificator.ShowAlert("Order number invalid");
                this.ExceptionHandler(e);
            }
        }

        void OnFilterOutOrder(IPurchaseOrder purchaseOrder)
        {
            try
            {
                // The chip is a "!" followed by the order's POID. It does not reload; it takes
                // part in the next query through SearchList.
                SearchFilters.Add(new CellSugestion(new Suggestion { Text = $"!{purchaseOrder.Item.POID}" }));

                this.RaisePropertyChanged(() => SearchFilters);

                // Hides the row at once, without waiting for a reload.
                purchaseOrder.Item.IsHidden = true;
            }
            catch(Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        void OnRemoveSearchFilter(CellSugestion searchFilter)
        {
            try
            {
                if (this.SearchFilters.Contains(searchFilter))
                {
                    this.SearchFilters.Remove(searchFilter);
                    this.RaisePropertyChanged(() => SearchFilters);

                    // A removed chip forces an immediate search, even when no terms remain.
                    this.RunInAsync(() => OnSearch(true, true));
                }
            }
            catch(Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        void OnAddSearchFilter()
        {
            try
            {
                if (!string.IsNullOrEmpty(SearchText) && !SearchFilters.Any(x => x.Text == SearchText))
                {
                    this.SearchFilters.Add(new CellSugestion(new Suggestion { Text = this.SearchText }));
                    // The field is cleared directly so that the setter does not start a debounced
                    // search; the forced search below covers it.
                    this.searchText = string.Empty;

                    this.RaisePropertyChanged(() => SearchText);
                    this.RaisePropertyChanged(() => SearchFilters);

                    this.RunInAsync(() => OnSearch(true, true));
                }
            }
            catch (Exception e)
            {
                this.ExceptionHandler(e);
            }
        }

        MvxCommand addSearchFilterCommand;
        public MvxCommand AddSearchFilterCommand
        {
            get
            {
                if (addSearchFilterCommand == null)
                {
                    // Each command is created on first access and reused after that.
                    addSearchFilterCommand = new MvxCommand(OnAddSearchFilter);
                }

                return addSearchFilterCommand;
            }
        }

        MvxCommand<CellSugestion> removeSearchFilterCommand;
        public MvxCommand<CellSugestion> RemoveSearchFilterCommand
        {
            get
            {
                if (removeSearchFilterCommand == null)
                {
                    removeSearchFilterCommand = new MvxCommand<CellSugestion>(OnRemoveSearchFilter);
                }

                return removeSearchFilterCommand;
            }
        }

        MvxCommand scanCommand;
        public MvxCommand ScanCommand
        {
            get
            {
                if (scanCommand == null)
                {
                    // Both scan commands share OnBarCode; only ASNCommand passes true, which sends
                    // the next scan to OrderNumber.
                    scanCommand = new MvxCommand(() => OnBarCode());
                }

                return scanCommand;
            }
        }

        MvxCommand asnCommand;
        public MvxCommand ASNCommand
        {
            get
            {
                if (asnCommand == null)
                {
                    asnCommand = new MvxCommand(() => OnBarCode(true));
                }

                return asnCommand;
            }
        }

        MvxCommand syncCommand;
        public MvxCommand SyncCommand
        {
            get
            {
                if (syncCommand == null)
                {
                    // Sync runs through RunInAsync, and OnSync serializes overlapping runs.
                    syncCommand = new MvxCommand(() => this.RunInAsync(() => OnSync()));
                }

                return syncCommand;
            }
        }

        MvxCommand loadNextPageCommand;
        public MvxCommand LoadNextPageCommand
        {
            get
            {
                if (loadNextPageCommand == null)
                {
                    // Appends the next page, because currentLoadedPage is not reset here.
                    loadNextPageCommand = new MvxCommand(() => this.RunInAsync(() => LoadData()));
                }

                return loadNextPageCommand;
            }
        }

        MvxCommand refreshPurchaseOrdersCommand;
        public MvxCommand RefreshPurchaseOrdersCommand
        {
            get
            {
                if (refreshPurchaseOrdersCommand == null)
                {
                    refreshPurchaseOrdersCommand = new MvxCommand(async () =>
                    {
                        // The refresh spinner is dismissed at once; the data is downloaded only
                        // after the user confirms the alert.
                        this.IsRefreshing = false;

                        await Task.Delay(SEARCH_DELAY);

                        this.Notificator.ShowAlert("Are you sure you want to refresh master data?", "No", "Yes", null, () =>
                        {
                            this.RunInAsync(() => FetchPurchaseOrders());
                        });
                    });
                }

                return refreshPurchaseOrdersCommand;
            }
        }

        MvxCommand<PurchaseOrderFilterType> selectFilterCommand;
        public MvxCommand<PurchaseOrderFilterType> SelectFilterCommand
        {
            get
            {
                if (selectFilterCommand == null)
                {
                    selectFilterCommand = new MvxCommand<PurchaseOrderFilterType>((param) =>
                    {
                        // A filter type not in the list is ignored, and choosing the current one
                        // changes nothing because of the setter's equality check.
                        PurchaseOrderFilterModel pofm = this.FilterTypeList.FirstOrDefault(x => x.FilterType == param);
                        if (pofm != null)
                        {
                            this.SelectedFilterType = pofm;
                        }
                    });
                }

                return selectFilterCommand;
            }
        }
    }
}
