/*
 * Drives the screen for creating an inventory audit list: it loads categories and suppliers for
 * the current organization, shows them as expandable headers in Content, and sends the checked
 * selection to the repository. Categories form a three-level cascade of item types, product groups
 * and item groups. Checking entries at one level makes SetCategories insert, prune or remove the
 * header for the next level. Each selection change arrives as a messenger message whose handler
 * first enforces a limit on checked entries and then calls SetCategories, which also recomputes
 * IsCreateAuditEnable. Supplier search rebuilds Content with a filtered suppliers header kept
 * last, while the unfiltered header stays in a field for CreateNewAudit to read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Content keeps its headers in a fixed order when they are present: item types at index 0,
    /// product groups at 1, item groups at 2 and suppliers last. SetCategories inserts by these
    /// indexes, and OnSearch appends suppliers at the end.
    /// </summary>
    public class AuditCreationViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Static, so every instance of this view model shares it. OnCreate of a new instance
        /// unsubscribes whatever subscription the token last held before it stores its own.
        /// </summary>
        static MvxSubscriptionToken auditCreationItemModelSelectedMessageToken;

        private IAuditRepository auditRepository;

        private int organizationId;

        private Warehouse warehouse;

        private long userId;

        /// <summary>
        /// Top-level category entries fetched once in LoadData. Each entry carries the Children
        /// used for the next level, and the list fills the item type header when that header is
        /// first inserted.
        /// </summary>
        private List<AuditCategoryResponse> auditCategories;

        private List<AuditSupplierResponse> auditSuppliers;

        private string auditName;

        /// <summary>
        /// The full suppliers header built in LoadData. OnSearch puts either this header or a
        /// filtered copy into Content, so CreateNewAudit and an emptied search read suppliers from
        /// here rather than from Content.
        /// </summary>
        AuditCreationHeaderModel suppliersHeader;

        private ObservableCollection<AuditCreationHeaderModel> content;
        public ObservableCollection<AuditCreationHeaderModel> Content
        {
            get { return content; }
            set { SetProperty(ref content, value); }
        }

        private bool isCreateAuditEnable;
        public bool IsCreateAuditEnable
        {
            get { return isCreateAuditEnable; }
            set { SetProperty(ref isCreateAuditEnable, value); }
        }

        private bool isSearch;
        public bool IsSearch
        {
            get { return isSearch; }
            set { SetProperty(ref isSearch, value); }
        }

        private bool isSearchOpen;
        public bool IsSearchOpen
        {
            get { return isSearchOpen; }
            set { SetProperty(ref isSearchOpen, value); }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            // Every assignment runs OnSearch and rebuilds Content, even one that leaves the text
            // unchanged.
            set { SetProperty(ref searchText, value); OnSearch(); }
        }

        MvxCommand addNewAuditCommand;
        public MvxCommand AddNewAuditCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                if(addNewAuditCommand == null)
                {
                    addNewAuditCommand = new MvxCommand(() =>
                    {
                        // Asks for a list name in a text alert. The first callback clears
                        // auditName, the second starts CreateNewAudit through RunInAsync, and the
                        // third stores each text the user enters, so auditName holds the last
                        // entered text when creation starts.
                        Notificator.ShowTextAlert(Translate.GetText("CreateInventoryList"),
                                                  Translate.GetText("Cancel"),
                                                  Translate.GetText("Create"),
                                                  () =>
                                                  {
                                                      auditName = null;
                                                  },
                                                  () =>
                                                  {
                                                      RunInAsync(() => CreateNewAudit());
                                                  },
                                                  (string text) =>
                                                  {
                                                      auditName = text;
                                                  },
                                                  Translate.GetText("InventoryListName"));
                    });
                }
                return addNewAuditCommand;
            }
        }

        /// <summary>
        /// Initial and maximum count of one, so calls of SetCategories from LoadData and from the
        /// messenger callback run one after another. A caller blocks in WaitOne until the previous
        /// call releases it.
        /// </summary>
        readonly Semaphore categoriesSetSemaphore = new Semaphore(1, 1);

        public AuditCreationViewModel(IAuditRepository auditRepository) : base(false)
        {
            this.auditRepository = auditRepository;
        }

        public override async void OnCreate()
        {
            base.OnCreate();
            
            IsSearch = true;

            // userId keeps its default of 0 when the setting is missing, and long.TryParse also
            // leaves it at 0 when the value does not parse.
            var userSettingsValue = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());
            if (!string.IsNullOrEmpty(userSettingsValue))
            {
                long.TryParse(userSettingsValue, out userId);
            }

            // When no organization comes back, organizationId keeps its current value, which is 0
            // on a fresh instance. The warehouse lookup and both loads in LoadData then use that
            // value.
            var organisation = await organizationRepository.GetOrganization();
            if (organisation != null)
            {
                organizationId = (int)organisation.OrganisationId;
            }

            warehouse = dataRepository.GetWarehouse(organizationId);

            // Removes the subscription stored in the static token by an earlier OnCreate, so that
            // the earlier handler stops running.
            if ((auditCreationItemModelSelectedMessageToken != null) && (Messenger.HasSubscriptionsFor<AuditCreationItemModelSelectedMessage>()))
            {
                Messenger.Unsubscribe<AuditCreationItemModelSelectedMessage>(auditCreationItemModelSelectedMessageToken);
            }

            auditCreationItemModelSelectedMessageToken = Messenger.Subscribe<AuditCreationItemModelSelectedMessage>((message) => 
            {
                // Supplier selections skip the limit check. For a category level, six or more
                // checked entries in the matching header make the handler call Clear on the item
                // that raised the message, show a warning and return before SetCategories runs.
                // Example: five checked entries pass, and checking a sixth triggers the warning.
                if (message.AuditCreationItemModel.AuditCreationItemType != AuditCreationItemTypeEnum.Suppliers)
                {
                    var auditCategoriesHeaderModel = Content?.FirstOrDefault(x => x.AuditCreationItemType == message.AuditCreationItemModel.AuditCreationItemType);
                    if (auditCategoriesHeaderModel != null)
                    {
                        var numberOfCheckedItems = auditCategoriesHeaderModel.AuditCreationItemModels.Count(x => x.IsChecked);
                        if (numberOfCheckedItems > 5)
                        {
                            message.AuditCreationItemModel.Clear();
                            Notificator.ShowAlert(Translate.GetText("MaxSelectedAuditCategoriesWarning"));
                            return;
                        }
                    }
                }

                SetCategories();
            });

            // Not awaited, so OnCreate returns while categories and suppliers are still loading;
            // ProgressView is shown during that time.
            LoadData();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The static token stays set after unsubscribing, and the next OnCreate tests it again
            // before it subscribes.
            if ((auditCreationItemModelSelectedMessageToken != null) && (Messenger.HasSubscriptionsFor<AuditCreationItemModelSelectedMessage>()))
            {
                Messenger.Unsubscribe<AuditCreationItemModelSelectedMessage>(auditCreationItemModelSelectedMessageToken);
            }
        }

        protected override void OnBack()
        {
            base.OnBack();
        }

        /// <summary>
        /// Fetches categories and then suppliers, one after the other, for organizationId. Content
        /// first holds only the suppliers header. The SetCategories call that follows finds no item
        /// type header and inserts it at index 0 from auditCategories. Exceptions go to
        /// ExceptionHandler, and the finally block hides the progress view.
        /// </summary>
        async Task LoadData()
        {
            try
            {
                ProgressView.Show();

                auditCategories = await auditRepository.GetCategories(organizationId, GetAppVersion());
                auditSuppliers = await auditRepository.GetSuppliers(organizationId, GetAppVersion());

                var auditCategoriesHeaderModels = new List<AuditCreationHeaderModel>();

                suppliersHeader = new AuditCreationHeaderModel(auditSuppliers);

                auditCategoriesHeaderModels.Add(suppliersHeader);

                Content = new ObservableCollection<AuditCreationHeaderModel>(auditCategoriesHeaderModels);

                SetCategories();
            }
            catch(Exception ex)
            {
                ExceptionHandler(ex);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        /// <summary>
        /// Rebuilds the category cascade from the current check states in two passes: item types
        /// drive the product group header, and then product groups drive the item group header. An
        /// existing header is edited in place and keeps the entries whose code is still among the
        /// children of the checked parents. A missing header is inserted at a fixed index.
        /// </summary>
        public void SetCategories()
        {
            try
            {
                categoriesSetSemaphore.WaitOne();

                // On the first call, from LoadData, no item type header exists yet, so the else
                // branch inserts it and this pass does nothing more.
                if (Content.Any(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType))
                {
                    var selectedItemTypes = Content?.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType).AuditCreationItemModels.Where(x => x.IsChecked).ToList();

                    if (selectedItemTypes != null && selectedItemTypes.Any())
                    {
                        if (Content.Any(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ProductGroup))
                        {
                            // Example: with item types A and B checked, the wanted product groups
                            // are the Children of both. If B is then unchecked, the entries from
                            // B's children are removed by code and any missing entries from A are
                            // added, so the entries already present from A keep their check state.
                            var productGroupsToAdd = selectedItemTypes.SelectMany(x => x.CategoryItem.Children).ToList();
                            // When the checked item types have no children, this list is empty and
                            // the existing product group header is left as it is.
                            if (productGroupsToAdd != null && productGroupsToAdd.Any())
                            {
                                var productGroupsContent = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ProductGroup);
                                if(productGroupsContent != null)
                                {
                                    // Matching is done by CategoryItem.Code and not by object,
                                    // because each child is wrapped in a new
                                    // AuditCreationItemModel when it is added.
                                    var itemsToRemove = productGroupsContent.AuditCreationItemModels.Where(x => !productGroupsToAdd.Select(y => y.Code).ToList().Contains(x.CategoryItem.Code)).ToList();
                                    if (itemsToRemove != null && itemsToRemove.Any())
                                    {
                                        foreach (var itemToRemove in itemsToRemove)
                                        {
                                            productGroupsContent.AuditCreationItemModels.Remove(itemToRemove);
                                        }
                                    }

                                    foreach (var productGroupToAdd in productGroupsToAdd)
                                    {
                                        if(!productGroupsContent.AuditCreationItemModels.Any(x=>x.CategoryItem.Code == productGroupToAdd.Code))
                                        {
                                            productGroupsContent.AuditCreationItemModels.Add(new AuditCreationItemModel(productGroupToAdd, AuditCreationItemTypeEnum.ProductGroup));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var productGroupCategories = selectedItemTypes.SelectMany(x => x.CategoryItem.Children).ToList();
                            if (productGroupCategories != null && productGroupCategories.Any())
                            {
                                // Index 1 places product groups right after the item type header,
                                // which sits at index 0 at this point.
                                Content.Insert(1, new AuditCreationHeaderModel(AuditCreationItemTypeEnum.ProductGroup, productGroupCategories));
                            }
                        }
                    }
                    else
                    {
                        // No item type is checked, so the product group header is removed. The
                        // item group header is removed only when a product group header was
                        // present.
                        var contentProductGroupHeader = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ProductGroup);
                        if (contentProductGroupHeader != null)
                        {
                            Content.Remove(contentProductGroupHeader);

                            var contentItemGroupHeader = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemGroup);
                            if (contentItemGroupHeader != null)
                            {
                                Content.Remove(contentItemGroupHeader);
                            }
                        }
                    }
                }
                else
                {
                    Content.Insert(0, new AuditCreationHeaderModel(AuditCreationItemTypeEnum.ItemType, auditCategories));
                }

                // The second pass reads the product group header as the first pass left it, so
                // entries just removed there no longer feed item groups.
                var contentProductGroup = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ProductGroup);
                if (contentProductGroup != null)
                {
                    var selectedProductGroups = contentProductGroup.AuditCreationItemModels.Where(x => x.IsChecked).ToList();
                    if (selectedProductGroups != null && selectedProductGroups.Any())
                    {
                        if (Content.Any(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemGroup))
                        {
                            var itemGroupsToAdd = selectedProductGroups.SelectMany(x => x.CategoryItem.Children).ToList();
                            if (itemGroupsToAdd != null && itemGroupsToAdd.Any())
                            {
                                var itemGroupsContent = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemGroup);
                                if (itemGroupsContent != null)
                                {
                                    var itemsToRemove = itemGroupsContent.AuditCreationItemModels.Where(x => !itemGroupsToAdd.Select(y => y.Code).ToList().Contains(x.CategoryItem.Code)).ToList();
                                    if (itemsToRemove != null && itemsToRemove.Any())
                                    {
                                        foreach (var itemToRemove in itemsToRemove)
                                        {
                                            itemGroupsContent.AuditCreationItemModels.Remove(itemToRemove);
                                        }
                                    }

                                    foreach (var itemGroupToAdd in itemGroupsToAdd)
                                    {
                                        if (!itemGroupsContent.AuditCreationItemModels.Any(x => x.CategoryItem.Code == itemGroupToAdd.Code))
                                        {
                                            itemGroupsContent.AuditCreationItemModels.Add(new AuditCreationItemModel(itemGroupToAdd, AuditCreationItemTypeEnum.ItemGroup));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var itemGroupCategories = selectedProductGroups.SelectMany(x => x.CategoryItem.Children).ToList();
                            if (itemGroupCategories != null && itemGroupCategories.Any())
                            {
                                // Index 2 follows item types at 0 and product groups at 1; this
                                // branch runs only after a product group header has been found.
                                Content.Insert(2, new AuditCreationHeaderModel(AuditCreationItemTypeEnum.ItemGroup, itemGroupCategories));
                            }
                        }
                    }
                    else
                    {
                        // No product group is checked, so the item group header is removed.
                        var contentItemGroupHeader = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemGroup);
                        if (contentItemGroupHeader != null)
                        {
                            Content.Remove(contentItemGroupHeader);
                        }
                    }
                }

                CheckCreateAuditEnable();

                // Content keeps the same collection instance here, so this notifies bindings of
                // Content as a whole after the in-place edits.
                RaisePropertyChanged(() => Content);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            finally
            {
                // Released in finally, so an exception caught above does not leave later calls
                // blocked in WaitOne.
                categoriesSetSemaphore.Release();
            }
        }

        /// <summary>
        /// Enables creation when at least one item type or supplier is checked; product group and
        /// item group headers are not examined. Example: a single checked supplier enables it, and
        /// nothing checked disables it.
        /// </summary>
        void CheckCreateAuditEnable()
        {

            var isAnyItemMarked = false;

            var contentItemTypeHeader = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType);
            if(contentItemTypeHeader != null)
            {
                if (contentItemTypeHeader.AuditCreationItemModels.Any(x => x.IsChecked))
                {
                    isAnyItemMarked = true;
                }
            }

            var contentSuppliersHeader = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.Suppliers);
            if (contentSuppliersHeader != null)
            {
                if(contentSuppliersHeader != null)
                {
                    if (contentSuppliersHeader.AuditCreationItemModels.Any(x => x.IsChecked))
                    {
                        isAnyItemMarked = true;
                    }
                }
            }

            IsCreateAuditEnable = isAnyItemMarked;
        }

        /// <summary>
        /// Collects the checked categories from the most specific level upward, so a broader entry
        /// is sent only when nothing narrower under it was collected.
        /// </summary>
        async Task CreateNewAudit()
        {
            try
            {
                // Returning here still runs the finally block, which hides the progress view.
                if(string.IsNullOrEmpty(auditName))
                {
                    Notificator.ShowAlert(Translate.GetText("InventoryListNameEmptyWarning"));
                    return;
                }

                ProgressView.Show();

                var categories = new List<AuditCategoryResponse>();
                var supplierIds = new List<string>();

                var itemGroupsContent = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemGroup);
                if (itemGroupsContent != null)
                {
                    categories.AddRange(itemGroupsContent.AuditCreationItemModels.Where(x => x.IsChecked).Select(x => x.CategoryItem));
                }

                var productGroupsContent = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ProductGroup);
                if (productGroupsContent != null)
                {
                    // A checked product group is skipped when an item group already collected
                    // names its code as ParentCode. Example: if item group X with ParentCode P1 is
                    // checked and product group P1 is checked, only X is added for that branch.
                    categories.AddRange(productGroupsContent.AuditCreationItemModels.Where(x => x.IsChecked && !categories.Any(c => x.CategoryItem.Code == c.ParentCode)).Select(x => x.CategoryItem));
                }

                var itemTypesContent = Content.FirstOrDefault(x => x.AuditCreationItemType == AuditCreationItemTypeEnum.ItemType);
                if (itemTypesContent != null)
                {
                    // An item type is skipped when any collected code starts with its code.
                    // Example: item type 10 is dropped when a collected entry has code 1004, and
                    // kept when the collected codes are 20 and 2001.
                    categories.AddRange(itemTypesContent.AuditCreationItemModels.Where(x => x.IsChecked && !categories.Any(c => c.Code.StartsWith(x.CategoryItem.Code))).Select(x => x.CategoryItem));
                }

                // Reads the unfiltered header field instead of Content, because after a search the
                // suppliers header in Content can be a filtered one.
                var auditSuppliersHeader = suppliersHeader;
                if (auditSuppliersHeader != null)
                {
                    supplierIds = auditSuppliersHeader.AuditCreationItemModels.Where(x => x.IsChecked).Select(x => x.SupplierItem.SupplierExternalId).ToList();
                }

                var categoryIds = categories.Select(x => x.ID).ToList();

                // warehouse comes from OnCreate. Category IDs and supplier external IDs are sent
                // as separate lists.
                var response = await auditRepository.CreateAudit(organizationId, GetAppVersion(), auditName, categoryIds, supplierIds, warehouse.LocationId);
                if(response != null)
                {
                    // A non-null response becomes the selected audit in shared State, and then
                    // this screen closes and the details screen opens.
                    State.SelectedAudit = new AuditModel(response, userId);

                    Close(this);
                    ShowViewModel<AuditDetailsViewModel>();
                }
                else
                {
                    // A null response leaves this screen open and shows an error alert.
                    Notificator.ShowAlert(Translate.GetText("InventoryListCreationNoItemsError"));
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler(ex);
            }
            finally
            {
                ProgressView.Hide();
            }
        }

        /// <summary>
        /// Rebuilds Content as a new collection on every call: the category headers in their
        /// current order, followed by one suppliers header that is expanded in both branches.
        /// </summary>
        void OnSearch()
        {
            try
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    var auditCategoriesHeaderModels = new List<AuditCreationHeaderModel>();
                    // Empty or null text restores the full suppliersHeader.
                    auditCategoriesHeaderModels.AddRange(Content.Where(x => x.AuditCreationItemType != AuditCreationItemTypeEnum.Suppliers));
                    auditCategoriesHeaderModels.Add(suppliersHeader);
                    suppliersHeader.Expanded = true;
                    Content = new ObservableCollection<AuditCreationHeaderModel>(auditCategoriesHeaderModels);
                }
                else
                {
                    var auditCategoriesHeaderModels = new List<AuditCreationHeaderModel>();
                    auditCategoriesHeaderModels.AddRange(Content.Where(x => x.AuditCreationItemType != AuditCreationItemTypeEnum.Suppliers));

                    // Case-insensitive through ToLower: a supplier matches when its external ID
                    // starts with the text or its name contains it. Example: the text ab matches
                    // ID AB12, or a supplier named Crab Co, but not ID XAB with the name Zed.
                    var filtereredHeader = new ObservableCollection<AuditCreationItemModel>(suppliersHeader.AuditCreationItemModels.Where(
                                                                                            x => x.SupplierItem.SupplierExternalId.ToLower().StartsWith(searchText.ToLower()) ||
                                                                                            x.SupplierItem.SupplierName.ToLower().Contains(searchText.ToLower())));

                    // The filtered header is a separate object, so suppliersHeader keeps the full
                    // list for later searches and for CreateNewAudit.
                    var filteredSuppliersHeader = new AuditCreationHeaderModel(AuditCreationItemTypeEnum.Suppliers, filtereredHeader);
                    filteredSuppliersHeader.Expanded = true;

                    auditCategoriesHeaderModels.Add(filteredSuppliersHeader);
                    Content = new ObservableCollection<AuditCreationHeaderModel>(auditCategoriesHeaderModels);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }
    }
}
