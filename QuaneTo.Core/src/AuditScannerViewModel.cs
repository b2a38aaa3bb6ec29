/*
 * Drives an audit scanning screen. Batches of scanner results arrive through AddBarcodeCommand,
 * and each result's code is matched against the GTINs of the selected audit's items. Matches are
 * put at the top of the observable InvetoryItems list that the view binds to. A code that is not
 * on the audit list raises an alert, which pauses scanning until the user cancels or asks for the
 * item to be added through the audit repository. Grouping mode decides whether a repeated code
 * raises the existing row's count or is ignored. FinishScanning copies the rows into the shared
 * State and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
namespace QuaneTo.Core
{
    public class AuditScannerViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Set while the not-on-list alert or its add request is pending, and AddBarcode returns at
        /// once while it is true. It is cleared by the alert's cancel action or by the finally
        /// block of AddItemToList.
        /// </summary>
        bool ignoreScanning = false;
        /// <summary>
        /// Guard for TransactionDelayLock that stays true for 500 ms after an action is accepted.
        /// </summary>
        bool lockTransaction = false;

        /// <summary>
        /// False when the list is null or empty. It is re-raised on every collection change and
        /// after each insert in AddBarcode.
        /// </summary>
        public bool IsFinishEnable
        {
            get
            {
                return invetoryItems != null && invetoryItems.Any();
            }
        }

        /// <summary>
        /// Counts only rows whose IsItemValid is true, and returns 0 for a null list.
        /// </summary>
        public int NumberOfScannedItems
        {
            get
            {
                if (invetoryItems == null)
                {
                    return 0;
                }
                return invetoryItems.Count(x => x.IsItemValid);
            }
        }

        public ObservableCollection<AuditScannerItem> InvetoryItems
        {
            get
            {
                return invetoryItems;
            }
            set
            {
                SetProperty(ref invetoryItems, value);
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
            }
        }

        /// <summary>
        /// True exactly when NumberOfScannedItems is not zero. It is raised together with that
        /// count in the collection-change handler.
        /// </summary>
        public bool IsNumberOfScannedItemsVisible
        {
            get
            {
                if (NumberOfScannedItems == 0) return false;
                return true;
            }
        }

        public bool IsLightOn 
        {
            get
            {
                return isLightOn;
            }
            set
            {
                SetProperty(ref isLightOn, value);
            }
        }

        public bool IsGroupOn
        {
            get
            {
                return isGroupOn;
            }
            set
            {
                SetProperty(ref isGroupOn, value);
            }
        }

        #region Commands

        private MvxCommand<List<PremiumScannerResult>> addBarcodeCommand;
        public MvxCommand<List<PremiumScannerResult>> AddBarcodeCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return addBarcodeCommand ??
                       (addBarcodeCommand = new MvxCommand<List<PremiumScannerResult>>(scannerResult =>
                       {
                           AddBarcode(scannerResult);
                       }));
            }
        }

        private MvxCommand finishScanningCommand;
        public MvxCommand FinishScanningCommand
        {
            get
            {
                return finishScanningCommand ??
                       (finishScanningCommand = new MvxCommand(OnFinishScanning));
            }
        }

        private MvxCommand groupingCommand;
        public MvxCommand GroupingCommand
        {
            get
            {
                return groupingCommand ??
                       (groupingCommand = new MvxCommand(OnGrouping));
            }
        }

        /// <summary>
        /// Reads the organization id from settings. If the value is missing, organizationId stays
        /// at its default of 0; if it is present but not a valid long, TryParse writes 0.
        /// AddItemToList sends this value to the audit repository.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            var tmp = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());
            if (!string.IsNullOrEmpty(tmp))
            {
                long.TryParse(tmp, out organizationId);
            }
        }

        /// <summary>
        /// Detaches the collection handler and drops the delete-message subscription, so the view
        /// model stops reacting to removals after leaving.
        /// </summary>
        protected override void OnBack()
        {
            base.OnBack();

            invetoryItems.CollectionChanged -= InvetoryItems_CollectionChanged;
            if (deleteItemMessageToken != null && Messenger.HasSubscriptionsFor<DeleteInventoryScannedItemMessage>())
            {
                Messenger.Unsubscribe<DeleteInventoryScannedItemMessage>(deleteItemMessageToken);
            }
        }

        #endregion

        #region Initialisation

        readonly IProductRepository productRepository;
        readonly IBarcodeRepository barcodeRepository;
        readonly IAuditRepository auditRepository;

        /// <summary>
        /// Static, so it is shared by every instance. RegisterMessager uses it to remove the
        /// subscription held under this token before storing a new one.
        /// </summary>
        static MvxSubscriptionToken deleteItemMessageToken;

        long organizationId;

        ObservableCollection<AuditScannerItem> invetoryItems;
        string title;
        bool isLightOn;
        bool isGroupOn;

        /// <summary>
        /// Passes false to the base constructor. It creates the list and hooks its change event
        /// before subscribing to delete messages, so rows removed by a message also update the
        /// counters.
        /// </summary>
        public AuditScannerViewModel(IProductRepository productRepository, IBarcodeRepository barcodeRepository, IAuditRepository auditRepository) : base(false)
        {
            this.productRepository = productRepository;
            this.barcodeRepository = barcodeRepository;
            this.auditRepository = auditRepository;

            InvetoryItems = new ObservableCollection<AuditScannerItem>();

            invetoryItems.CollectionChanged += InvetoryItems_CollectionChanged;

            RegisterMessager();
        }

        /// <summary>
        /// Any add, remove or reset re-raises the three derived properties, because none of them
        /// has a backing field of its own.
        /// </summary>
        private void InvetoryItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => NumberOfScannedItems);
            RaisePropertyChanged(() => IsNumberOfScannedItemsVisible);
            RaisePropertyChanged(() => IsFinishEnable);
        }

        private void RegisterMessager()
        {
            if (deleteItemMessageToken != null && Messenger.HasSubscriptionsFor<DeleteInventoryScannedItemMessage>())
            {
                Messenger.Unsubscribe<DeleteInventoryScannedItemMessage>(deleteItemMessageToken);
            }

            // Removes the message's Sender cast to AuditScannerItem. A sender of another type
            // becomes null, and removing null leaves the list unchanged.
            deleteItemMessageToken = Messenger.Subscribe<DeleteInventoryScannedItemMessage>((message) =>
            {
                invetoryItems.Remove(message.Sender as AuditScannerItem);
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// ignoreScanning is checked once, at entry. Results later in the same batch are still
        /// processed after one of them raises the not-on-list alert.
        /// </summary>
        private void AddBarcode(List<PremiumScannerResult> premiumScannerResultList)
        {
            if (ignoreScanning)
            {
                return;
            }

            foreach (var barcode in premiumScannerResultList)
            {
                // Duplicate checks compare each row's GTINs with the first data value of the
                // result, with both sides passed through ClearLeadingZeros first.
                if (invetoryItems.Any())
                {
                    if (isGroupOn)
                    {
                        // With grouping on, the first matching row has its count raised through
                        // its own IncreaseCountCommand, and no new row is added.
                        var item = invetoryItems.FirstOrDefault(x => x.GTINs.Any(y => y.ClearLeadingZeros() == barcode.Data.FirstOrDefault().Value.ClearLeadingZeros()));
                        if (item != null)
                        {
                            item.IncreaseCountCommand.Execute();
                            // Moves on to the next result in the same scanner list.
                            continue;
                        }
                    }
                    else
                    {
                        if (invetoryItems.Any(x => x.GTINs.Any(y => y.ClearLeadingZeros() == barcode.Data.FirstOrDefault().Value.ClearLeadingZeros())))
                        {
                            // With grouping off, a code already in the list is ignored and the
                            // next result in the batch is processed.
                            continue;
                       }
                    }
                }

                // A result with no usable code yields null and is skipped without any alert.
                var code = ValidateScannedCode(barcode);
                if (code != null)
                {
                    // Without a selected audit or its item list, every valid code is handled as
                    // not on the list.
                    if (State.SelectedAudit != null && State.SelectedAudit.AuditItems != null)
                    {
                        var auditItem = State.SelectedAudit.AuditItems.FirstOrDefault(x => x.GTINs != null && x.GTINs.Any(y => y.ClearLeadingZeros() == code.ClearLeadingZeros()));
                        if (auditItem != null)
                        {
                            // New rows copy the audit item's data and start at Count 1. They are
                            // inserted at index 0, so the newest scan appears on top.
                            var inventoryItem = new AuditScannerItem(Translate)
                            {
                                GTINs = auditItem.GTINs,
                                Name = auditItem.ItemName,
                                TradeItemID = auditItem.ItemId,
                                StockQTY = auditItem.StockQTY,
                                Count = 1
                            };

                            inventoryItem.EventDateTime = DateTime.Now;

                            // The insert runs on the main thread, where the bound collection's
                            // change events are delivered to the view.
                            RunOnMainThread(() => { InvetoryItems.Insert(0, inventoryItem); });
                            RaisePropertyChanged(() => InvetoryItems);
                            RaisePropertyChanged(() => IsFinishEnable);
                        }
                        else
                        {
                            ShowItemNotOnList(code);
                        }
                    }
                    else
                    {
                        ShowItemNotOnList(code);
                    }
                }
            }
        }

        /// <summary>
        /// For GS1 results, returns the value of the first data element keyed "00" or "01"; when no
        /// element matches, the default element has a null Key, which marks the miss. For other
        /// results, returns the first value that BarcodeParser.IsGTIN accepts. Returns null in
        /// every other case.
        /// </summary>
        private string ValidateScannedCode(PremiumScannerResult barcode)
        {
            if (barcode.IsGS1)
            {
                var gtin = barcode.Data.FirstOrDefault(x => x.Key == "00" || x.Key == "01");
                if (gtin.Key != null)
                {
                    return gtin.Value;
                }
            }
            else
            {
                foreach (var data in barcode.Data)
                {
                    if (BarcodeParser.IsGTIN(data.Value))
                    {
                        return data.Value;
                    }
                }
            }

            return null;
        }

        private async Task GetProdutDetails(string GTIN, AuditScannerItem invnetoryScannerItem)
        {
            var organizationId = long.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString()));
            var warehouse = dataRepository.GetWarehouse(organizationId)?.Id;

            #region Temp
            warehouse = 21866;
            #endregion

            var response = await barcodeRepository.GetTradeItem(organizationId, GetAppVersion(), GTIN, null, null, null, null);
            if (response != null && response.Any())
            {
                var product = response.First();

                var productQuantities = await productRepository.GetProductQuantity(GetAppVersion(), organizationId.ToString(), warehouse.ToString(), GTIN, product.ExternalItemID);

                invnetoryScannerItem.Name = product.ItemName;
                invnetoryScannerItem.TradeItemID = product.ExternalItemID;
                invnetoryScannerItem.IsItemValid = true;

                if (productQuantities != null && productQuantities.Any())
                {
                    var data = productQuantities.First().Quantity;
                    if (data.HasValue)
                    {
                        invnetoryScannerItem.StockQTY = productQuantities.First().Quantity.Value;
                    }
                }
            }
            else
            {
                invnetoryScannerItem.IsItemValid = false;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Runs behind TransactionDelayLock, so repeated taps within 500 ms run it once. The shared
        /// State list is reused and cleared rather than replaced, then filled in display order,
        /// newest first. It calls base.OnBack directly, so the unsubscription in this class's
        /// OnBack override does not run on this path.
        /// </summary>
        void OnFinishScanning()
        {
            TransactionDelayLock(() =>
            {
                if (State.InventoryScannedItems == null)
                {
                    State.InventoryScannedItems = new List<AuditScannerItem>();
                }
                else
                {
                    State.InventoryScannedItems.Clear();
                }
                if (invetoryItems != null)
                {
                    foreach (var item in invetoryItems)
                    {
                        State.InventoryScannedItems.Add(item);
                    }
                }
                base.OnBack();
            });
        }

        /// <summary>
        /// Toggles grouping, and shows the explanatory alert only when grouping is turned on.
        /// </summary>
        void OnGrouping()
        {
            IsGroupOn = !isGroupOn;

            if (IsGroupOn)
            {
                Notificator.ShowAlert(Translate.GetText("ScannerGrouping"));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Accepts an action only when none was accepted in the previous 500 ms. It sets the lock,
        /// starts a background delay that clears the lock on the main thread, and then runs the
        /// action synchronously. Example: taps at 0 ms and 300 ms run the action once, and a
        /// further tap at 600 ms runs it again. A null action still takes the lock.
        /// </summary>
        private void TransactionDelayLock(Action transactionAction)
        {
            if (!lockTransaction)
            {
                lockTransaction = true;
                RunInAsync(async () =>
                {
                    await Task.Delay(500);
                    RunOnMainThread(() =>
                    {
                        lockTransaction = false;
                    });
                });
            }
            else
            {
                return;
            }

            if (transactionAction != null)
            {
                transactionAction();
            }
        }

        /// <summary>
        /// Pauses scanning before the alert is shown. Cancel resumes scanning directly, while the
        /// add button leaves it paused until AddItemToList finishes.
        /// </summary>
        private void ShowItemNotOnList(string gtin)
        {
            ignoreScanning = true;
            Notificator.ShowAlert(Translate.GetText("ItemNotOnTheList"),
                                  $"{Translate.GetText("TradeItemID")} {gtin}",
                                  Translate.GetText("Cancel"),
                                  Translate.GetText("AddToTheList"),
                                  () => { ignoreScanning = false; },
                                  () => { AddItemToList(gtin); });
        }

        /// <summary>
        /// Declared async void, so exceptions cannot reach the caller and are passed to
        /// ExceptionHandler instead. The finally block always hides progress and resumes scanning,
        /// whether or not the request returned an item.
        /// </summary>
        private async void AddItemToList(string gtin)
        {
            try
            {
                ProgressView.Show();
                var warehouse = dataRepository.GetWarehouse(organizationId);
                // Sends organizationId read in OnCreate, the selected audit's LIRID and the
                // warehouse LocationId together with the scanned code.
                var response = await auditRepository.ExtendAudit(organizationId, GetAppVersion(), State.SelectedAudit.Item.LIRID, gtin, warehouse.LocationId);
                if (response != null)
                {
                    if (State.SelectedAudit.AuditItems == null) State.SelectedAudit.AuditItems = new List<AuditItemModel>();

                    var auditItem = new AuditItemModel(response);

                    // The returned item is added to both the AuditItems model list and the audit's
                    // raw Items list. A later scan of the same code then matches an existing audit
                    // item instead of raising the alert again.
                    State.SelectedAudit.AuditItems.Insert(0, auditItem);
                    State.SelectedAudit.Item.Items.Insert(0, response);

                    // Builds the row on the main thread with the same Count 1 and top-of-list
                    // insert as AddBarcode.
                    RunOnMainThread(() =>
                    {
                        var inventoryItem = new AuditScannerItem(Translate)
                        {
                            GTINs = auditItem.GTINs,
                            Name = auditItem.ItemName,
                            TradeItemID = auditItem.ItemId,
                            StockQTY = auditItem.StockQTY,
                            Count = 1
                        };

                        inventoryItem.EventDateTime = DateTime.Now;
                        InvetoryItems.Insert(0, inventoryItem);
                    });
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
            }
            finally
            {
                ProgressView.Hide();
                ignoreScanning = false;
            }
        }

        #endregion
    }
}
