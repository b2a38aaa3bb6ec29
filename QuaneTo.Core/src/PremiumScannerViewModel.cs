/*
 * Drives a label scanning screen for receiving goods. Scans arrive through AddBarcodeCommand,
 * become ScannerInfoDetail entries on the first ScannerInfo in ScannerInfoList, and are checked
 * against purchase order and despatch advice lines that LoadOrderInfo splits into open and
 * finished lists. Messages from other screens (label data completed, new label, edit, count,
 * finish) feed back into the same list, with their subscription tokens held in static fields.
 * Accepting builds a PurchaseOrderReportModel that spreads scanned units over order lines. It then
 * either fills State.TradeItemElements and goes back (single scan) or turns each complete unsent
 * label into a locked Temporary and transactions (continuous scanning).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    /// <summary>
    /// Implements IRemove through three removal paths: RemoveScannedInfoElement by index,
    /// RemoveScannedInfoByElement with a confirmation alert, and RemoveScannedInfoByReference
    /// without one. They differ in how they update PalletsNumber and scannedCodes.
    /// </summary>
    public class PremiumScannerViewModel : ProjectBaseViewModel, IRemove
    {
        // Time delay preventing from starting the next label being scanned
        private const int nextLabelScanDelayTime = 1000;

        /// <summary>
        /// Reset to false at the start of LoadScannerInfo, then taken from the IsRequired flag of
        /// the "NewLabelState" template category. Every new ScannerInfo receives it as its initial
        /// checked state.
        /// </summary>
        private bool newLabelIsChecked = false;
        /// <summary>
        /// Set when the user answers Yes to the AcceptPurchaseOrderAlert in continuous scanning.
        /// From then on, the data-completed handler no longer asks about labels that fail
        /// OnCheckIfGtinOrSsccIsValid for the rest of this instance.
        /// </summary>
        private bool acceptedMissingPurchaseOrder = false;
        /// <summary>
        /// Holds the order number from a mandatory "PurchaseOrderCategory" template category, or
        /// null. When set, LoadOrderInfo loads only that order's lines, GenerateReport takes its
        /// per-order branch, and OnCheckIfGtinOrSsccIsValid actually validates instead of returning
        /// true.
        /// </summary>
        private string purchaseOrderCategory;
        /// <summary>
        /// Taken from a mandatory "despatchAdviceIdentification" category. LoadOrderInfo keeps only
        /// despatch advice lines whose DespatchAdviceIdentification equals it.
        /// </summary>
        private string despatchAdviceCategory;
        /// <summary>
        /// Filled from the "ContainerNOCategory" template category. It reaches the edit screen only
        /// as a ContainerNo entry in ignoredKeys.
        /// </summary>
        private string containerNOCategory;
        /// <summary>
        /// Static so that OnCreate and OnResume of any later instance can unsubscribe the handler
        /// stored by an earlier instance before storing its own. Only the most recently subscribed
        /// handler per message type is kept through these fields.
        /// </summary>
        private static MvxSubscriptionToken finishPremiumScanningMessageToken, createNewLabelMessageToken, scannerDataCompletedMessageToken, editLabelMessageToken, countCompletedLabelsMessageToken, bestBeforeDateExpiredMessageToken, updateScannedCodesListMessageToken;
        private IPurchaseOrderRepository purchaseOrderRepository;
        private ITemporaryRepository temporaryRepository;
        private ISoundAlertService soundAlertService;
        /// <summary>
        /// Resolved in ConfigureTimer with an 8000 ms interval. It is started on the first scan and
        /// whenever AddNewLabel adds a label, and stopped by the data-completed handler and by a
        /// label mismatch.
        /// </summary>
        private ITimer newScannedLabelTimer;
        private Config bestBeforeDateConfig;
        /// <summary>
        /// Set from the buffer scanner config answer. Only together with continuous scanning and an
        /// SSCC trigger does it switch on the duplicate filter and trigger check at the top of
        /// AddBarcode.
        /// </summary>
        private bool isBufferScannerConfig;
        /// <summary>
        /// Loaded at the end of LoadScannerInfo, after several awaits. Warehouse lookups, the non
        /// goods receipt branch of LoadOrderInfo and MarkDespatchAdviceAsReceived all read
        /// OrganisationId from it.
        /// </summary>
        private Organisation organisation;
        /// <summary>
        /// Chooses how GenerateReport counts pallets per order line. With ByPallet each assigned
        /// label counts as one pallet. With ByQuantity a line gets its rounded-up NoOfPalletsCount
        /// only when the assigned units cover its missing quantity.
        /// </summary>
        private PODataCountType purchaseOrderCountType;
        /// <summary>
        /// Read by AcceptCommand's CanExecute. OnAcceptPreview sets it for its whole run plus 500
        /// ms so a second tap does not open a second report or alert.
        /// </summary>
        private bool acceptLock = false;
        /// <summary>
        /// Guard used by TransactionDelayLock: while true, further quick-transaction requests are
        /// dropped rather than queued.
        /// </summary>
        private bool lockTransaction = false;
        /// <summary>
        /// True while the label mismatch alert from AddBarcode is open. Every scan arriving in that
        /// time is discarded until the user chooses Continue or Remove.
        /// </summary>
        private bool IsWarningNotification = false;
        /// <summary>
        /// Set through Init from the navigation parameters. It selects which LoadOrderInfo branch
        /// loads the order data.
        /// </summary>
        private bool isGoodsReceipt;

        /// <summary>
        /// The "NewLabelState" template category. FillData writes each label's IsEnable flag, as
        /// text, into the transaction category with this category's id.
        /// </summary>
        private ScannerCategory newLabelCategory;

        /// <summary>
        /// Open purchase order lines: ordered quantity above zero, not yet fully received and not
        /// pallets-done, sorted by line number. CheckIfPurchaseOrderReceived moves lines from here
        /// to purchaseOrdersToReject once scanned units cover their missing quantity.
        /// </summary>
        private List<PurchaseOrder> purchaseOrdersToAccept;
        /// <summary>
        /// Finished purchase order lines: ordered quantity above zero and either fully received or
        /// pallets-done. A GTIN found only here makes CheckIfPurchaseOrderReceived report an
        /// over-delivery.
        /// </summary>
        private List<PurchaseOrder> purchaseOrdersToReject;
        /// <summary>
        /// Despatch advice lines without a DoneStatus. These four lists stay null until
        /// LoadOrderInfo assigns them, and stay null in goods receipt when no purchaseOrderCategory
        /// is set.
        /// </summary>
        private List<DespatchAdvice> despatchAdvicesToAccept;
        /// <summary>
        /// Despatch advice lines that already carry a DoneStatus. An SSCC found here makes
        /// CheckIfDespatchAdviceReceived reject the scan with the TriggerAlreadyReceived alert.
        /// </summary>
        private List<DespatchAdvice> despatchAdvicesToReject;

        /// <summary>
        /// Buffor for already scanned triggers.
        /// </summary>
        private Tuple<string, DateTime> triggerAlreadyScannerBuffer;
        /// <summary>
        /// Set for nextLabelScanDelayTime milliseconds after each completed label in continuous
        /// scanning. AddBarcode returns at once while it is true. It is cleared on the main thread.
        /// </summary>
        private bool nextLabelScanDelayLocked;

        /// <summary>
        /// True when no template categories were in State at load time. Then the label has no keys,
        /// non-GS1 scans skip all trigger checks, CheckAcceptEnable marks the label complete, and
        /// OnAccept publishes a ScannerCodeSearchMessage with the scanned value.
        /// </summary>
        public bool UndefinedKeysMode { get; set; }

        /// <summary>
        /// True only when the template holds a "NewLabelState" category. It is passed to each new
        /// ScannerInfo.
        /// </summary>
        public bool IsNewLabelEnabled { get; set; }

        private bool isAcceptEnable;
        /// <summary>
        /// Turned on by CheckAcceptEnable in single scan mode, or by the new-label and
        /// data-completed handlers in continuous mode. It is turned off whenever the only label is
        /// cleared.
        /// </summary>
        public bool IsAcceptEnable
        {
            get { return isAcceptEnable; }
            set { SetProperty(ref isAcceptEnable, value); }
        }

        /// <summary>
        /// Derived from PalletsNumber and has no backing field, so the PalletsNumber setter raises
        /// its change notification.
        /// </summary>
        public bool IsPalletsNumberVisible
        {
            get
            {
                if (PalletsNumber == 0)
                {
                    return false;
                }

                return true;
            }
        }

        private int palletsNumber;

        /// <summary>
        /// Counter of labels ready to send. It is recomputed by CountCompletedLabels after syncs
        /// and sends, incremented per data-completed message in continuous mode, and decremented by
        /// the removal methods (never below zero through them).
        /// </summary>
        public int PalletsNumber
        {
            get { return palletsNumber; }
            set
            {
                SetProperty(ref palletsNumber, value);
                RaisePropertyChanged(() => IsPalletsNumberVisible);
            }
        }

        private bool isLightOn;

        public bool IsLightOn
        {
            get { return isLightOn; }
            set { SetProperty(ref isLightOn, value); }
        }

        private ObservableCollection<ScannerInfo> scannerInfoList;

        /// <summary>
        /// New labels are inserted at index 0, and every scan is written to the first entry, so
        /// index 0 is the label being filled. The collection is replaced only in LoadScannerInfo.
        /// Elsewhere it is changed in place and callers raise ScannerInfoList themselves. The
        /// setter raises on the main thread.
        /// </summary>
        public ObservableCollection<ScannerInfo> ScannerInfoList
        {
            get { return scannerInfoList; }
            set
            {
                scannerInfoList = value;
                RunOnMainThread(() =>
                {
                    RaisePropertyChanged(() => ScannerInfoList);
                });
            }
        }

        /// <summary>
        /// True until the first AddBarcode call runs to its end, which then starts
        /// newScannedLabelTimer. Early returns inside AddBarcode leave it true.
        /// RemoveScannedInfoByElement sets it back when it clears the only label.
        /// </summary>
        private bool isFirstScanning = true;

        /// <summary>
        /// Receives the first data value of each non-GS1 scan. Removal methods drop one entry per
        /// detail value, choosing the first entry whose text contains that value.
        /// </summary>
        private List<string> scannedCodes = new List<string>();

        /// <summary>
        /// Template details for categories whose DimName has an AI mapping in
        /// Constants.AINamesToAIs. They are cloned into every label, and FillData turns them back
        /// into categories.
        /// </summary>
        private List<ScannerInfoDetail> keys = new List<ScannerInfoDetail>();
        /// <summary>
        /// Passed to the edit screen through State.IgnoredScannerInfo. It holds the fixed
        /// PurchaseOrder and ContainerNo values.
        /// </summary>
        private List<ScannerInfoDetail> ignoredKeys = new List<ScannerInfoDetail>();
        /// <summary>
        /// Template categories without an AI mapping, plus a non-mandatory PurchaseOrder category.
        /// FillData fills them from despatch advice and purchase order dims.
        /// CheckIfDespatchAdviceReceived looks here for the despatchAdviceIdentification category.
        /// </summary>
        private List<ScannerCategory> notRequiredCategories = new List<ScannerCategory>();

        /// <summary>
        /// Only cleared in this class: by AddNewLabel and by the Remove choice of the label
        /// mismatch alert.
        /// </summary>
        private List<PremiumScannerResult> scannerResultBuffor = new List<PremiumScannerResult>();

        /// <summary>
        /// Delay time in seconds of scanning already scanned trigger.
        /// </summary>
        private int triggerAlreadyScannerBufferDelay = 2;

        private MvxCommand<int> removeCommand;
        /// <summary>
        /// Wrapper command for <see cref="RemoveScannedInfoElement(int)"/>
        /// </summary>
        public MvxCommand<int> RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    // Created on first access and cached, so bindings keep getting the same
                    // command instance.
                    removeCommand = new MvxCommand<int>(index => { RemoveScannedInfoElement(index); });
                }
                return removeCommand;
            }
        }

        private MvxCommand<ScannerInfo> removeByItemCommand;
        /// <summary>
        /// Wrapper command for <see cref="RemoveScannedInfoByElement(ScannerInfo)"/>
        /// </summary>
        public MvxCommand<ScannerInfo> RemoveByItemCommand
        {
            get
            {
                if (removeByItemCommand == null)
                {
                    removeByItemCommand = new MvxCommand<ScannerInfo>(RemoveScannedInfoByElement);
                }
                return removeByItemCommand;
            }
        }

        private MvxCommand<List<PremiumScannerResult>> addBarcodeCommand;
        /// <summary>
        /// Wrapper command for <see cref="AddBarcode(List{PremiumScannerResult}, bool)"/>
        /// </summary>
        public MvxCommand<List<PremiumScannerResult>> AddBarcodeCommand
        {
            get
            {
                if (addBarcodeCommand == null)
                {
                    // The lambda passes only the list, so scans through this command always run
                    // with isBuffer false.
                    addBarcodeCommand = new MvxCommand<List<PremiumScannerResult>>(premiumScannerResult => { AddBarcode(premiumScannerResult); });
                }
                return addBarcodeCommand;
            }
        }

        private MvxCommand acceptCommand;
        /// <summary>
        /// Command for accepting scanned codes
        /// </summary>
        public MvxCommand AcceptCommand
        {
            get
            {
                if (acceptCommand == null)
                {
                    // CanExecute reads acceptLock, so the command reports itself disabled while
                    // OnAcceptPreview is running.
                    acceptCommand = new MvxCommand(OnAcceptPreview, () => !acceptLock);
                }
                return acceptCommand;
            }
        }

        private MvxCommand syncCommand;
        /// <summary>
        /// Command for sync data
        /// </summary>
        public MvxCommand SyncCommand
        {
            get
            {
				if (syncCommand == null)
				{
					syncCommand = new MvxCommand(() => {
                    // Does nothing while IsAnimating is set. Otherwise OnSync runs through
                    // RunInAsync rather than on the calling thread.
                    if (!IsAnimating)
                    {
                        RunInAsync(() => OnSync());
                    }
				});
				}
				return syncCommand;
            }
        }

        public PremiumScannerViewModel(
            ISoundAlertService soundAlertService,
            IPurchaseOrderRepository purchaseOrderRepository,
            ITemporaryRepository temporaryRepository) : base(true)
        {
            this.soundAlertService = soundAlertService;
            this.purchaseOrderRepository = purchaseOrderRepository;
            this.temporaryRepository = temporaryRepository;
        }

        /// <summary>
        /// Receives the navigation parameter. A goods receipt loads only the lines of
        /// purchaseOrderCategory; otherwise all lines of the organisation or its warehouse are
        /// loaded.
        /// </summary>
        public void Init(bool isGoodsReceipt)
        {
            this.isGoodsReceipt = isGoodsReceipt;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Clear the state of NotificationPopup
            State.PurchaseOrderReport = null;

            // Runs before the subscriptions, because the data-completed handler stops
            // newScannedLabelTimer and needs it to exist.
            ConfigureTimer();
            UpdateTransactionsToSync();

            // Unsubscribe from messages (if subscribed earlier) and subscribe again, keeping the token in a static field
            if (PremiumScannerViewModel.finishPremiumScanningMessageToken != null && Messenger.HasSubscriptionsFor<FinishPremiumScanningMessage>())
            {
                Messenger.Unsubscribe<FinishPremiumScanningMessage>(PremiumScannerViewModel.finishPremiumScanningMessageToken);
            }
            // Finish messages accept without a report argument, so OnAccept uses its single or
            // continuous path with report null.
            PremiumScannerViewModel.finishPremiumScanningMessageToken = this.Messenger.Subscribe<FinishPremiumScanningMessage>(message => { OnAccept(); }, MvxReference.Weak);

            if (PremiumScannerViewModel.createNewLabelMessageToken != null && Messenger.HasSubscriptionsFor<CreateNewLabelMessage>())
            {
                Messenger.Unsubscribe<CreateNewLabelMessage>(PremiumScannerViewModel.createNewLabelMessageToken);
            }
            // Adds a label built from the message details. AddNewLabel does this only in
            // continuous scanning, but accept is enabled in either mode.
            PremiumScannerViewModel.createNewLabelMessageToken = this.Messenger.Subscribe<CreateNewLabelMessage>(message => { AddNewLabel(message.details); this.IsAcceptEnable = true; }, MvxReference.Weak);

            if (PremiumScannerViewModel.editLabelMessageToken != null && Messenger.HasSubscriptionsFor<EditLabelMessage>())
            {
                Messenger.Unsubscribe<EditLabelMessage>(PremiumScannerViewModel.editLabelMessageToken);
            }
            PremiumScannerViewModel.editLabelMessageToken = this.Messenger.Subscribe<EditLabelMessage>(message => { this.OnEditLabel(message.Sender); }, MvxReference.Weak);

            if (PremiumScannerViewModel.countCompletedLabelsMessageToken != null && Messenger.HasSubscriptionsFor<CountCompletedLabelsMessage>())
            {
                Messenger.Unsubscribe<CountCompletedLabelsMessage>(PremiumScannerViewModel.countCompletedLabelsMessageToken);
            }
            // Recounts complete unsent labels, replacing any running increment done by the
            // data-completed handler.
            PremiumScannerViewModel.countCompletedLabelsMessageToken = this.Messenger.Subscribe<CountCompletedLabelsMessage>(message => { this.PalletsNumber = CountCompletedLabels(); }, MvxReference.Weak);

            if (PremiumScannerViewModel.scannerDataCompletedMessageToken != null && Messenger.HasSubscriptionsFor<ScannerDataCompletedMessage>())
            {
                Messenger.Unsubscribe<ScannerDataCompletedMessage>(PremiumScannerViewModel.scannerDataCompletedMessageToken);
            }
            // Runs when a label's data becomes complete. It stops the 8 s edit timer and beeps.
            // Single scan mode asks or accepts right away. Continuous mode counts the pallet,
            // blocks scans briefly and only warns.
            PremiumScannerViewModel.scannerDataCompletedMessageToken = this.Messenger.Subscribe<ScannerDataCompletedMessage>(message =>
            {
                newScannedLabelTimer.Stop();
                soundAlertService.Beep();
                if (!IsContinuousScanningEnabled)
                {
                    // False only when the label's GTIN matches a finished purchase order line and
                    // no open one. Accept keeps the label (null action); Reject removes it.
                    if(!CheckIfPurchaseOrderReceived(message.ScannerInfo))
                    {
                        ScannerInfoDetail gtinScannerInfoDetail = message.ScannerInfo.ScannerInfoDetails.FirstOrDefault(x => x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value));
                        Notificator.ShowAlert(
                            string.Format(Translate.GetText("PurchaseOrderOverdeliveryWarning"), gtinScannerInfoDetail?.Value),
                            Translate.GetText("Accept"),
                            Translate.GetText("Reject"),
                            null,
                            () =>
                        {
                            RemoveScannedInfoByReference(message.ScannerInfo);
                        });

                        return;
                    }
                    // When the GTIN or SSCC fits the order, the report is stored in
                    // State.PurchaseOrderReport before OnAccept, so the next screen can show it.
                    // No question is asked in this case.
                    if (OnCheckIfGtinOrSsccIsValid())
                    {
                        PurchaseOrderReportModel report = GenerateReport();
                        State.PurchaseOrderReport = report;
                        OnAccept();
                        return;
                    }
                    // Yes accepts anyway. No removes the first label, which is the one just
                    // completed.
                    Notificator.ShowAlert(Translate.GetText("AcceptPurchaseOrderAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () =>
                    {
                        OnAccept();
                    }, () =>
                    {
                        RemoveScannedInfoByReference(ScannerInfoList.FirstOrDefault());
                    });
                }
                else
                {
                    // The counter is incremented directly here instead of being recounted. The
                    // 1000 ms lock makes AddBarcode ignore scans that come in right after a label
                    // completes.
                    PalletsNumber++;
                    IsAcceptEnable = true;
                    nextLabelScanDelayLocked = true;
                    Task.Run(async () =>
                    {
                        await Task.Delay(nextLabelScanDelayTime);
                        RunOnMainThread(() =>
                        {
                            nextLabelScanDelayLocked = false;
                        });
                    });
                    // Same over-delivery check as in single mode, but after the pallet count and
                    // scan lock are already applied.
                    if (!CheckIfPurchaseOrderReceived(message.ScannerInfo))
                    {
                        ScannerInfoDetail gtinScannerInfoDetail = message.ScannerInfo.ScannerInfoDetails.FirstOrDefault(x => x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value));
                        Notificator.ShowAlert(
                            string.Format(Translate.GetText("PurchaseOrderOverdeliveryWarning"), gtinScannerInfoDetail?.Value),
                            Translate.GetText("Accept"),
                            Translate.GetText("Reject"),
                            null,
                            () =>
                            {
                                RemoveScannedInfoByReference(message.ScannerInfo);
                            });
                        return;
                    }
                    // Asked at most once per instance: answering Yes sets
                    // acceptedMissingPurchaseOrder, which skips this check for later labels.
                    if (!acceptedMissingPurchaseOrder && !OnCheckIfGtinOrSsccIsValid())
                    {
                        Notificator.ShowAlert(Translate.GetText("AcceptPurchaseOrderAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () =>
                        {
                            acceptedMissingPurchaseOrder = true;
                        }, () =>
                        {
                            RemoveScannedInfoByReference(ScannerInfoList.FirstOrDefault());
                        });
                    }
                }
            }, MvxReference.Weak);

            // Order matters. LoadScannerInfo sets purchaseOrderCategory and despatchAdviceCategory
            // before its first await, so LoadOrderInfo, which reads them, sees them even though
            // these async void calls are not awaited.
            LoadScannerInfo();
            LoadConfigs();
            LoadOrderInfo();
        }

        /// <summary>
        /// These two subscriptions are renewed on every resume. The best before date one is dropped
        /// again on suspend and before opening the edit screen, so its alert appears only while
        /// this screen is shown.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (PremiumScannerViewModel.bestBeforeDateExpiredMessageToken != null && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
            {
                Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(PremiumScannerViewModel.bestBeforeDateExpiredMessageToken);
            }
            PremiumScannerViewModel.bestBeforeDateExpiredMessageToken = this.Messenger.Subscribe<BestBeforeDateExpiredMessage>(message =>
            {
                Notificator.ShowAlert(message.ErrorMessage, Translate.GetText("Ok"), null);
            }, MvxReference.Weak);

            if (PremiumScannerViewModel.updateScannedCodesListMessageToken != null && Messenger.HasSubscriptionsFor<UpdateScannedCodesListMessage>())
            {
                Messenger.Unsubscribe<UpdateScannedCodesListMessage>(PremiumScannerViewModel.updateScannedCodesListMessageToken);
            }
            PremiumScannerViewModel.updateScannedCodesListMessageToken = this.Messenger.Subscribe<UpdateScannedCodesListMessage>(message =>
            {
                // Only ScannerInfoDetail senders remove a scanned code; other senders are ignored.
                if (message.Sender is ScannerInfoDetail detailItem)
                {
                    RemoveScannedCode(detailItem);
                }
            }, MvxReference.Weak);
        }

        /// <summary>
        /// Only the best before date subscription is dropped; the scanned codes subscription stays
        /// active while suspended.
        /// </summary>
        public override void OnSuspend()
        {
            base.OnSuspend();

            if (PremiumScannerViewModel.bestBeforeDateExpiredMessageToken != null && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
            {
                Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(PremiumScannerViewModel.bestBeforeDateExpiredMessageToken);
            }
        }

        /// <summary>
        /// Asks for confirmation first; base.OnBack runs only on Yes. OnAccept calls base.OnBack
        /// directly to skip this alert.
        /// </summary>
        protected override void OnBack()
        {
            Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () => { base.OnBack(); }, null);
        }

        /// <summary>
        /// Returns false only when the label has a non-empty GTIN matching a finished line and no
        /// open line. Lists that are null or empty, a missing or unknown GTIN, or an exception all
        /// return true. On an open match it also moves lines. For example, open lines missing 40
        /// and 60 units (100) with labels of 50, 30 and 20 units for that GTIN (100) both move to
        /// the finished list, so the next label for that GTIN returns false.
        /// </summary>
        private bool CheckIfPurchaseOrderReceived(ScannerInfo scannerInfo)
        {
            try
            {
                if (scannerInfo != null && scannerInfo.ScannerInfoDetails != null && scannerInfo.ScannerInfoDetails.Any() && ((purchaseOrdersToReject != null && purchaseOrdersToReject.Any()) || (purchaseOrdersToAccept != null && purchaseOrdersToAccept.Any())))
                {
                    ScannerInfoDetail gtinScannerInfoDetail = scannerInfo.ScannerInfoDetails.FirstOrDefault(x => x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value));
                    if (gtinScannerInfoDetail != null)
                    {
                        if (purchaseOrdersToAccept.Any(x => x.GTIN.ClearLeadingZeros() == gtinScannerInfoDetail.Value.ClearLeadingZeros()))
                        {
                            List<PurchaseOrder> items = purchaseOrdersToAccept.Where(x => x.GTIN.ClearLeadingZeros() == gtinScannerInfoDetail.Value.ClearLeadingZeros()).ToList();

                            // Sums NumberOfUnitsContained over every label in ScannerInfoList with
                            // that GTIN, including the current one and labels already sent. A
                            // matching label without a units detail, or with a non-numeric value,
                            // throws, and the catch lets the scan through.
                            var palletsProgress = ScannerInfoList.Where(x => x.ScannerInfoDetails.Any(y => y.Key == "GTIN" && !string.IsNullOrEmpty(y.Value) && y.Value.ClearLeadingZeros() == gtinScannerInfoDetail.Value.ClearLeadingZeros())).Select(x => x.ScannerInfoDetails.FirstOrDefault(y => y.Key == "NumberOfUnitsContained" && !string.IsNullOrEmpty(y.Value)).Value).Where(x => !string.IsNullOrEmpty(x)).Select(x => int.Parse(x)).Sum();

                            int missingPurchaseOrderMissingCount = items.Sum(x => x.GetMissingQty());

                            if (palletsProgress >= missingPurchaseOrderMissingCount)
                            {
                                foreach (var item in items)
                                {
                                    // Moving the lines changes the shared lists that later scans
                                    // and SetScannedNoOfUnitsContained read, not just this call's
                                    // result.
                                    purchaseOrdersToAccept.Remove(item);
                                    purchaseOrdersToReject.Add(item);
                                }
                            }

                            return true;
                        }

                        if (purchaseOrdersToReject.Any(x => x.GTIN.ClearLeadingZeros() == gtinScannerInfoDetail.Value.ClearLeadingZeros()))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            return true;
        }

        /// <summary>
        /// Checks the SSCC in the newly parsed details, not the ones already on the label. It
        /// applies only when despatch lists exist and a despatchAdviceIdentification category is in
        /// notRequiredCategories, or when that category is required. Without an SSCC in the new
        /// details, or on an exception, the scan is allowed.
        /// </summary>
        private bool CheckIfDespatchAdviceReceived(ScannerInfo scannerInfo, List<ScannerInfoDetail> scannerInfoDetails)
        {
            try
            {
                if (scannerInfo != null && scannerInfo.ScannerInfoDetails != null && scannerInfo.ScannerInfoDetails.Any() && ((((despatchAdvicesToReject != null && despatchAdvicesToReject.Any()) || (despatchAdvicesToAccept != null && despatchAdvicesToAccept.Any())) && (notRequiredCategories != null && notRequiredCategories.Any(x => x.DimName == "despatchAdviceIdentification"))) || (notRequiredCategories != null && notRequiredCategories.Any(x => x.DimName == "despatchAdviceIdentification" && x.IsRequired))))
                {

                    ScannerInfoDetail ssccScannerInfoDetail = scannerInfoDetails != null ? scannerInfoDetails.FirstOrDefault(x => x.Key == "SSCC" && !string.IsNullOrEmpty(x.Value)) : null;

                    if (ssccScannerInfoDetail != null)
                    {
                        // An open despatch advice with the same SSCC, after ClearLeadingZeros on
                        // both sides, accepts the scan.
                        if (despatchAdvicesToAccept.Any(x => x.SSCC.ClearLeadingZeros() == ssccScannerInfoDetail.Value.ClearLeadingZeros()))
                        {
                            return true;
                        }
                        else if (despatchAdvicesToReject.Any(x => x.SSCC.ClearLeadingZeros() == ssccScannerInfoDetail.Value.ClearLeadingZeros()))
                        {
                            Notificator.ShowAlert(string.Format(Translate.GetText("TriggerAlreadyReceived"), ssccScannerInfoDetail.Value));
                            return false;
                        }
                        else if (string.IsNullOrEmpty(purchaseOrderCategory))
                        {
                            Notificator.ShowAlert(string.Format(Translate.GetText("TriggerNotAPartOfShipmentText"), ssccScannerInfoDetail.Value));
                            return false;
                        }
                        Notificator.ShowAlert(string.Format(Translate.GetText("TriggerNotAPartOfOrderText"), ssccScannerInfoDetail.Value, purchaseOrderCategory));
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            return true;
        }

        /// <summary>
        /// Adds data derived from order lines to a label in two steps. First, when purchase order
        /// lines exist but the despatch accept list is null, it adds ExternalTradeItemNo and
        /// TradeItemName from a line matched by GTIN or ExternalTradeItemNo. Second, when the label
        /// still has an empty NumberOfUnitsContained, it fills it from despatch advice by SSCC, or
        /// else from a purchase order line by GTIN.
        /// </summary>
        private void SetScannedNoOfUnitsContained(ScannerInfo scannerInfo)
        {
            try
            {
                if ((purchaseOrdersToAccept != null && purchaseOrdersToAccept.Any()) || (purchaseOrdersToReject != null && purchaseOrdersToReject.Any()))
                {
                    // Runs only when no despatch accept list was loaded (null); an empty list
                    // skips this step.
                    if (despatchAdvicesToAccept == null)
                    {
                        if (scannerInfo.ScannerInfoDetails.Any(x => x.IsRequired && x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value) &&
                        (purchaseOrdersToAccept.Any(y => y.GTIN.ClearLeadingZeros() == x.Value.ClearLeadingZeros()) || purchaseOrdersToReject.Any(y => y.GTIN.ClearLeadingZeros() == x.Value.ClearLeadingZeros()))) || scannerInfo.ScannerInfoDetails.Any(x => x.Key == "ExternalTradeItemNo" && !string.IsNullOrEmpty(x.Value) &&
                        (purchaseOrdersToAccept.Any(y => y.ExternalTradeItemNo == x.Value) || purchaseOrdersToReject.Any(y => y.ExternalTradeItemNo == x.Value))))
                        {
                            // Open lines are searched before finished ones, and the first match
                            // wins. The added details take category ids from
                            // notRequiredCategories, so FillData can map them to transaction
                            // categories.
                            PurchaseOrder purchaseOrderToScan = purchaseOrdersToAccept.FirstOrDefault(x => x.GTIN.ClearLeadingZeros() == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "GTIN")?.Value.ClearLeadingZeros() || x.ExternalTradeItemNo == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "ExternalTradeItemNo")?.Value);
                            if (purchaseOrderToScan == null)
                            {
                                purchaseOrderToScan = purchaseOrdersToReject.FirstOrDefault(x => x.GTIN.ClearLeadingZeros() == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "GTIN")?.Value.ClearLeadingZeros() || x.ExternalTradeItemNo == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "ExternalTradeItemNo")?.Value);
                            }

                            // Lines without an ordered quantity add nothing here, even when they
                            // match.
                            if (purchaseOrderToScan != null && purchaseOrderToScan.QTYOrderd.HasValue)
                            {
                                var scannerInfoDetailsToAdd = new List<ScannerInfoDetail>();

                                if (purchaseOrderToScan?.ExternalTradeItemNo != null)
                                {
                                    ScannerCategory externalTradeItemNoCategory = notRequiredCategories.FirstOrDefault(x => x.DimName == "ExternalTradeItemNo");
                                    // Data for ExternalTradeItemNoCategory
                                    var externalTradeItemNoScannerInfoDetail = new ScannerInfoDetail("ExternalTradeItemNo", "ExternalTradeItemNo", purchaseOrderToScan.ExternalTradeItemNo, false, externalTradeItemNoCategory?.CategoryId, externalTradeItemNoCategory?.Item);
                                    scannerInfoDetailsToAdd.Add(externalTradeItemNoScannerInfoDetail);
                                }

                                if (purchaseOrderToScan?.TradeItemName != null)
                                {
                                    ScannerCategory tradeItemNameCategory = notRequiredCategories.FirstOrDefault(x => x.DimName == "TradeItemName");
                                    // Data for TradeItemNameCategory
                                    var tradeItemNameScannerInfoDetail = new ScannerInfoDetail("TradeItemName", "TradeItemName", purchaseOrderToScan.TradeItemName, false, tradeItemNameCategory?.CategoryId, tradeItemNameCategory?.Item);
                                    scannerInfoDetailsToAdd.Add(tradeItemNameScannerInfoDetail);
                                }
                                scannerInfo.AddScannerDetails(scannerInfoDetailsToAdd, CheckAcceptEnable);
                            }
                        }
                    }
                }
                if (scannerInfo.ScannerInfoDetails.Any(x => x.Key == "NumberOfUnitsContained" && string.IsNullOrEmpty(x.Value)))
                {
                    var isDespatchAdviceUsed = false;
                    var isPurchaseOrderUsed = false;

                    // The despatch advice check below only looks at the accept list, while the
                    // purchase order check tries both lists. When both match, the despatch advice
                    // path wins.
                    if (purchaseOrdersToAccept != null && purchaseOrdersToAccept.Any())
                    {
                        isPurchaseOrderUsed = scannerInfo.ScannerInfoDetails.Any(x => x.IsRequired && x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value) && purchaseOrdersToAccept.Any(y => y.GTIN.ClearLeadingZeros() == x.Value.ClearLeadingZeros()));
                    }
                    if (!isPurchaseOrderUsed && purchaseOrdersToReject != null && purchaseOrdersToReject.Any())
                    {
                        isPurchaseOrderUsed = scannerInfo.ScannerInfoDetails.Any(x => x.IsRequired && x.Key == "GTIN" && !string.IsNullOrEmpty(x.Value) && purchaseOrdersToReject.Any(y => y.GTIN.ClearLeadingZeros() == x.Value.ClearLeadingZeros()));
                    }
                    if (despatchAdvicesToAccept != null && despatchAdvicesToAccept.Any())
                    {
                        isDespatchAdviceUsed = scannerInfo.ScannerInfoDetails.Any(x => x.IsRequired && x.Key == "SSCC" && despatchAdvicesToAccept.Any(y => y.SSCC.ClearLeadingZeros() == x.Value.ClearLeadingZeros()));
                    }

                    if (isDespatchAdviceUsed)
                    {
                        // Collects every open advice line with the label's SSCC. The first one
                        // goes to this label, and the rest become extra labels in continuous
                        // scanning. For example, three lines sharing an SSCC leave line one on
                        // this label and add two labels at index 0 for lines two and three.
                        List<DespatchAdvice> despatchAdvicesToAcceptList = despatchAdvicesToAccept
                            .Where(x => !string.IsNullOrEmpty(x.SSCC) && x.SSCC.ClearLeadingZeros() == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "SSCC")?.Value.ClearLeadingZeros())
                            .ToList();

                        if (despatchAdvicesToAcceptList != null && despatchAdvicesToAcceptList.Any())
                        {
                            DespatchAdvice despatchAdviceToAccept = despatchAdvicesToAcceptList.FirstOrDefault();
                            // Removes the first entry from the local copy only;
                            // despatchAdvicesToAccept itself keeps all lines.
                            despatchAdvicesToAcceptList.RemoveAt(0);

                            scannerInfo.DespatchAdvice = despatchAdviceToAccept;
                            // The order line is found by line number, trade item and order number,
                            // first among open lines and then among finished ones. It may stay
                            // null.
                            scannerInfo.PurchaseOrder = purchaseOrdersToAccept.FirstOrDefault(x => x.LineNumber == despatchAdviceToAccept.PurchaseOrderLineItemNumber && x.ExternalTradeItemNo == despatchAdviceToAccept.TransactionalTradeItem && x.Purchaseorder == despatchAdviceToAccept.PurchaseOrder);
                            if (scannerInfo.PurchaseOrder == null)
                            {
                                scannerInfo.PurchaseOrder = purchaseOrdersToReject.FirstOrDefault(x => x.LineNumber == despatchAdviceToAccept.PurchaseOrderLineItemNumber && x.ExternalTradeItemNo == despatchAdviceToAccept.TransactionalTradeItem && x.Purchaseorder == despatchAdviceToAccept.PurchaseOrder);
                            }

                            // Data for Despatch Advice
                            var detailToAdd = new List<ScannerInfoDetail>();
                            // Units come from DespatchedQuantity. GTIN, ExternalTradeItemNo and
                            // TradeItemName prefer the purchase order line's values and fall back
                            // to the advice's own fields.
                            detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["NumberOfUnitsContained"], "NumberOfUnitsContained", despatchAdviceToAccept.DespatchedQuantity.ToString(), false));

                            if (!string.IsNullOrEmpty(scannerInfo.PurchaseOrder?.GTIN))
                            {
                                detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["GTIN"], "GTIN", scannerInfo.PurchaseOrder.GTIN, false));
                            }
                            else if (!string.IsNullOrEmpty(scannerInfo.DespatchAdvice?.GTIN))
                            {
                                detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["GTIN"], "GTIN", scannerInfo.DespatchAdvice.GTIN, false));
                            }

                            if (!string.IsNullOrEmpty(scannerInfo.PurchaseOrder?.ExternalTradeItemNo))
                            {
                                detailToAdd.Add(new ScannerInfoDetail("ExternalTradeItemNo", "ExternalTradeItemNo", scannerInfo.PurchaseOrder.ExternalTradeItemNo, false));
                            }
                            else if (!string.IsNullOrEmpty(scannerInfo.DespatchAdvice?.TransactionalTradeItem))
                            {
                                detailToAdd.Add(new ScannerInfoDetail("ExternalTradeItemNo", "ExternalTradeItemNo", scannerInfo.DespatchAdvice.TransactionalTradeItem, false));
                            }

                            if (scannerInfo.PurchaseOrder?.TradeItemName != null)
                            {
                                detailToAdd.Add(new ScannerInfoDetail("TradeItemName", "TradeItemName", scannerInfo.PurchaseOrder.TradeItemName, false));
                            }
                            else if (scannerInfo.DespatchAdvice?.TransactionalTradeItemName != null)
                            {
                                detailToAdd.Add(new ScannerInfoDetail("TradeItemName", "TradeItemName", scannerInfo.DespatchAdvice.TransactionalTradeItemName, false));
                            }

                            scannerInfo.AddScannerDetails(detailToAdd, CheckAcceptEnable);

                            // In single scan mode the remaining lines for this SSCC are not turned
                            // into labels.
                            if (despatchAdvicesToAcceptList.Any() && IsContinuousScanningEnabled)
                            {
                                foreach (var despatchAdviceToAcceptLine in despatchAdvicesToAcceptList)
                                {
                                    detailToAdd = new List<ScannerInfoDetail>();
                                    detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["SSCC"], "SSCC", despatchAdviceToAcceptLine.SSCC, false));

                                    detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["NumberOfUnitsContained"], "NumberOfUnitsContained", despatchAdviceToAcceptLine.DespatchedQuantity.ToString(), false));

                                    PurchaseOrder purchaseOrderForLine = purchaseOrdersToAccept.FirstOrDefault(x => x.LineNumber == despatchAdviceToAcceptLine.PurchaseOrderLineItemNumber && x.ExternalTradeItemNo == despatchAdviceToAcceptLine.TransactionalTradeItem && x.Purchaseorder == despatchAdviceToAcceptLine.PurchaseOrder);
                                    if (purchaseOrderForLine == null)
                                    {
                                        purchaseOrderForLine = purchaseOrdersToReject.FirstOrDefault(x => x.LineNumber == despatchAdviceToAcceptLine.PurchaseOrderLineItemNumber && x.ExternalTradeItemNo == despatchAdviceToAcceptLine.TransactionalTradeItem && x.Purchaseorder == despatchAdviceToAcceptLine.PurchaseOrder);
                                    }

                                    if (!string.IsNullOrEmpty(purchaseOrderForLine?.GTIN))
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["GTIN"], "GTIN", purchaseOrderForLine.GTIN, false));
                                    }
                                    else if (!string.IsNullOrEmpty(despatchAdviceToAcceptLine?.GTIN))
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["GTIN"], "GTIN", despatchAdviceToAcceptLine.GTIN, false));
                                    }

                                    if (!string.IsNullOrEmpty(purchaseOrderForLine?.ExternalTradeItemNo))
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail("ExternalTradeItemNo", "ExternalTradeItemNo", purchaseOrderForLine.ExternalTradeItemNo, false));
                                    }
                                    else if (!string.IsNullOrEmpty(despatchAdviceToAcceptLine?.TransactionalTradeItem))
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail("ExternalTradeItemNo", "ExternalTradeItemNo", despatchAdviceToAcceptLine.TransactionalTradeItem, false));
                                    }

                                    if (purchaseOrderForLine?.TradeItemName != null)
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail("TradeItemName", "TradeItemName", purchaseOrderForLine.TradeItemName, false));
                                    }
                                    else if (despatchAdviceToAcceptLine?.TransactionalTradeItemName != null)
                                    {
                                        detailToAdd.Add(new ScannerInfoDetail("TradeItemName", "TradeItemName", despatchAdviceToAcceptLine.TransactionalTradeItemName, false));
                                    }

                                    // AddNewLabel inserts the new label at index 0, so it becomes
                                    // the label that later scans write to.
                                    ScannerInfo newScannerInfoAccept = AddNewLabel(detailToAdd);
                                    newScannerInfoAccept.DespatchAdvice = despatchAdviceToAcceptLine;
                                    newScannerInfoAccept.PurchaseOrder = purchaseOrderForLine;
                                }
                            }
                        }
                    }
                    else if (isPurchaseOrderUsed)
                    {
                        // Open lines are tried first, limited to purchaseOrderCategory when it is
                        // set. Lines with an empty GTIN never match.
                        PurchaseOrder purchaseOrderToScan = purchaseOrdersToAccept.FirstOrDefault(x => (!string.IsNullOrEmpty(x.GTIN) && x.GTIN.ClearLeadingZeros() == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "GTIN")?.Value.ClearLeadingZeros()) && (string.IsNullOrEmpty(purchaseOrderCategory) || purchaseOrderCategory == x.Purchaseorder));

                        if (purchaseOrderToScan == null)
                        {
                            purchaseOrderToScan = purchaseOrdersToReject.FirstOrDefault(x => (!string.IsNullOrEmpty(x.GTIN) && x.GTIN.ClearLeadingZeros() == scannerInfo.ScannerInfoDetails.FirstOrDefault(y => y.Key == "GTIN")?.Value.ClearLeadingZeros()) && (string.IsNullOrEmpty(purchaseOrderCategory) || purchaseOrderCategory == x.Purchaseorder));
                        }

                        if (purchaseOrderToScan != null)
                        {
                            if (purchaseOrderToScan.QTYOrderd.HasValue)
                            {
                                scannerInfo.PurchaseOrder = purchaseOrderToScan;
                                // Units per label are NoOfRPackPrPallet when it is above zero,
                                // else the whole ordered quantity. For example, 24 per pallet and
                                // 480 ordered gives "24"; a null or zero pallet pack gives "480".
                                var scannerInfoDetailToAdd = new List<ScannerInfoDetail> {
                                    new ScannerInfoDetail(Constants.AINamesToAIs["NumberOfUnitsContained"], "NumberOfUnitsContained", purchaseOrderToScan.NoOfRPackPrPallet.HasValue && purchaseOrderToScan.NoOfRPackPrPallet > 0 ?  purchaseOrderToScan.NoOfRPackPrPallet.Value.ToString() :  purchaseOrderToScan.QTYOrderd.Value.ToString(), false)
                                };
                                scannerInfo.AddScannerDetails(scannerInfoDetailToAdd, CheckAcceptEnable);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Contains no await, so it runs to completion synchronously inside OnCreate. The goods
        /// receipt branch loads data only when purchaseOrderCategory is set; otherwise all four
        /// lists stay null. The other branch uses organisation, which LoadScannerInfo assigns only
        /// after its awaits.
        /// </summary>
        private async void LoadOrderInfo()
        {
            try
            {
                if (isGoodsReceipt)
                {
                    if (!string.IsNullOrEmpty(purchaseOrderCategory))
                    {
                        List<PurchaseOrder> allPurchaseOrders = purchaseOrderRepository.GetPurchaseOrders(purchaseOrderCategory);

                        List<DespatchAdvice> despatchAdvicesAll = desadvRepository.GetDespatchAdvice(purchaseOrder: purchaseOrderCategory);
                        // The advice lines are narrowed to one DespatchAdviceIdentification only
                        // when a mandatory despatch advice category was set.
                        if (!string.IsNullOrEmpty(despatchAdviceCategory))
                        {
                            despatchAdvicesAll = despatchAdvicesAll.Where(x => x.DespatchAdviceIdentification == despatchAdviceCategory).ToList();
                        }

                        var despatchAdviceLinesToAccept = despatchAdvicesAll?
                            .Where(x => !x.DoneStatus.HasValue)
                            .ToList();

                        var despatchAdviceLinesToReject = despatchAdvicesAll?
                            .Where(x => x.DoneStatus.HasValue)
                            .ToList();

                        // The second OrderBy decides the final order, and LINQ OrderBy is stable,
                        // so lines sort by LineNumber with SubLineNumber breaking ties. For
                        // example, (2,1), (1,2), (1,1) become (1,1), (1,2), (2,1). Lines whose
                        // QTYOrderd is null or zero go to neither list.
                        purchaseOrdersToAccept = allPurchaseOrders?
                            .Where(x => x.QTYOrderd > 0 && x.QTYReceived < x.QTYOrderd && !x.IsPalletsDone)
                            .OrderBy(x => x.SubLineNumber.ToInt())
                            .OrderBy(x => x.LineNumber.ToInt()).ToList();

                        purchaseOrdersToReject = allPurchaseOrders?
                            .Where(x => x.QTYOrderd > 0 && (x.QTYReceived >= x.QTYOrderd || x.IsPalletsDone))
                            .ToList();

                        // Applies the same DoneStatus test again, so these lists equal the split
                        // made just above, or null when that split was null.
                        despatchAdvicesToAccept = despatchAdviceLinesToAccept != null
                            ? despatchAdviceLinesToAccept.Where(x => !x.DoneStatus.HasValue).ToList() : null;

                        despatchAdvicesToReject = despatchAdviceLinesToReject != null
                            ? despatchAdviceLinesToReject.Where(x => x.DoneStatus.HasValue).ToList() : null;
                    }
                }
                else
                {
                    // Loads all lines of the organisation first. When the warehouse has an
                    // ExternalId, that result is replaced by the warehouse-filtered query, which
                    // is also used for the despatch advice lines.
                    string externalId = dataRepository.GetWarehouse(organisation.OrganisationId)?.ExternalId;
                    var allPurchaseOrderLines = purchaseOrderRepository.GetAll(organisation.OrganisationId.ToString())
                          .SelectMany(x => x.ToList());
                    if (!string.IsNullOrEmpty(externalId))
                    {
                        allPurchaseOrderLines = purchaseOrderRepository.GetAll(organisation.OrganisationId.ToString(), warehouse: externalId).SelectMany(x => x.ToList());
                    }
                    var allPurchaseOrders = allPurchaseOrderLines.ToList();
                    var allDespatchAdviceLines = desadvRepository.GetDespatchAdvice(warehouse: externalId);

                    if (!string.IsNullOrEmpty(despatchAdviceCategory))
                    {
                        allDespatchAdviceLines = allDespatchAdviceLines.Where(x => x.DespatchAdviceIdentification == despatchAdviceCategory).ToList();
                    }

                    var despatchAdviceLinesToAccept = allDespatchAdviceLines?
                        .Where(x => !x.DoneStatus.HasValue)
                        .ToList();

                    var despatchAdviceLinesToReject = allDespatchAdviceLines?
                        .Where(x => x.DoneStatus.HasValue)
                        .ToList();

                    purchaseOrdersToAccept = allPurchaseOrders?
                        .Where(x => x.QTYOrderd > 0 && x.QTYReceived < x.QTYOrderd && !x.IsPalletsDone)
                        .OrderBy(x => x.SubLineNumber.ToInt())
                        .OrderBy(x => x.LineNumber.ToInt()).ToList();

                    purchaseOrdersToReject = allPurchaseOrders?
                        .Where(x => x.QTYOrderd > 0 && (x.QTYReceived >= x.QTYOrderd || x.IsPalletsDone))
                        .ToList();

                    despatchAdvicesToAccept = despatchAdviceLinesToAccept != null
                        ? despatchAdviceLinesToAccept.Where(x => !x.DoneStatus.HasValue).ToList() : null;

                    despatchAdvicesToReject = despatchAdviceLinesToReject != null
                        ? despatchAdviceLinesToReject.Where(x => x.DoneStatus.HasValue).ToList() : null;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Consumes State.PremiumScannerCategories. Special categories are taken out and stored in
        /// fields, the rest are split into keys and notRequiredCategories, and the State list is
        /// set to null, so a later load without new categories runs in UndefinedKeysMode. It then
        /// builds the first empty label, picks the scanner trigger type and loads the organisation.
        /// </summary>
        private async void LoadScannerInfo()
        {
            try
            {
                newLabelIsChecked = false;
                if (State.PremiumScannerCategories == null)
                {
                    UndefinedKeysMode = true;
                }
                else
                {
                    // A pseudo-category whose IsRequired flag switches continuous scanning. It is
                    // removed so it is not treated as a label field.
                    ScannerCategory IsContinuousScanningEnabledCategory = State.PremiumScannerCategories.FirstOrDefault(x => x.DimName == "IsContinuousScanningEnabled");
                    if (IsContinuousScanningEnabledCategory != null)
                    {
                        IsContinuousScanningEnabled = IsContinuousScanningEnabledCategory.IsRequired;
                        State.PremiumScannerCategories.Remove(IsContinuousScanningEnabledCategory);
                    }

                    ScannerCategory purchaseOrderCategoryLoaded = State.PremiumScannerCategories.FirstOrDefault(x => x.DimName == "PurchaseOrderCategory");
                    if (purchaseOrderCategoryLoaded != null)
                    {
                        // A mandatory order category fixes the order number for the session and
                        // shows it as an ignored key. A non-mandatory one is renamed to
                        // "PurchaseOrder" with no value and kept, so FillData later fills it from
                        // each label's order dims.
                        if (purchaseOrderCategoryLoaded.Item.CategoryIsMandatory)
                        {
                            purchaseOrderCategory = purchaseOrderCategoryLoaded.Value;
                            ignoredKeys.Add(new ScannerInfoDetail("PurchaseOrder", "PurchaseOrder", purchaseOrderCategory, true));
                            State.PremiumScannerCategories.Remove(purchaseOrderCategoryLoaded);
                        }
                        else
                        {
                            purchaseOrderCategoryLoaded.DimName = "PurchaseOrder";
                            purchaseOrderCategoryLoaded.Value = null;
                            notRequiredCategories.Add(purchaseOrderCategoryLoaded);
                            State.PremiumScannerCategories.Remove(purchaseOrderCategoryLoaded);
                        }
                    }

                    ScannerCategory despatchAdviceCategoryLoaded = State.PremiumScannerCategories.FirstOrDefault(x => x.DimName == "despatchAdviceIdentification");
                    // This category is left in the list, so the loop below still sorts it into
                    // keys or notRequiredCategories.
                    if (despatchAdviceCategoryLoaded != null && despatchAdviceCategoryLoaded.Item.CategoryIsMandatory)
                    {
                        despatchAdviceCategory = despatchAdviceCategoryLoaded.Value;
                    }

                    ScannerCategory containerNOCategoryLoaded = State.PremiumScannerCategories.FirstOrDefault(x => x.DimName == "ContainerNOCategory");
                    if (containerNOCategoryLoaded != null)
                    {
                        containerNOCategory = containerNOCategoryLoaded.Value;
                        ignoredKeys.Add(new ScannerInfoDetail("ContainerNo", "ContainerNo", containerNOCategory, true));
                        State.PremiumScannerCategories.Remove(containerNOCategoryLoaded);
                    }

                    ScannerCategory newLabelCategoryLoaded = State.PremiumScannerCategories.FirstOrDefault(x => x.DimName == "NewLabelState");
                    if (newLabelCategoryLoaded != null)
                    {
                        newLabelCategory = newLabelCategoryLoaded;
                        IsNewLabelEnabled = true;
                        newLabelIsChecked = newLabelCategoryLoaded.IsRequired;
                        State.PremiumScannerCategories.Remove(newLabelCategoryLoaded);
                    }

                    // First await: everything above runs synchronously inside OnCreate, before
                    // LoadOrderInfo is called.
                    bestBeforeDateConfig = await dataRepository.GetBestBeforeDate();

                    var isBufferScannerConfigVar = await dataRepository.GetBufferScannerConfig();
                    if (isBufferScannerConfigVar != null)
                    {
                        if (isBufferScannerConfigVar.GetValue<BooleanAnswerModel>().Answer.Value)
                        {
                            isBufferScannerConfig = true;
                        }
                    }

                    // Categories named in Constants.IgnoredDimNames are dropped. Those with an AI
                    // mapping become label keys, and the remaining named ones become
                    // notRequiredCategories. Categories with an empty DimName are dropped.
                    foreach (var category in State.PremiumScannerCategories)
                    {
                        if (!Constants.IgnoredDimNames.Contains(category.DimName))
                        {
                            if (Constants.AINamesToAIs.ContainsKey(category.DimName))
                            {
                                // When the mapping's value is null, the DimName itself is used as
                                // the detail's Id.
                                keys.Add(new ScannerInfoDetail(Constants.AINamesToAIs[category.DimName] ?? category.DimName, category.DimName, category.Value, category.IsRequired, category.CategoryId, category.Item, bestBeforeDateConfig));
                            }
                            else if (!string.IsNullOrEmpty(category.DimName))
                            {
                                notRequiredCategories.Add(category);
                            }
                        }
                    }
                    State.PremiumScannerCategories = null;
                }

                // Item is assigned from keys after cloning, so each label detail refers to the
                // same Item object as its template key.
                List<ScannerInfoDetail> labelDetails = keys.Clone();

                for (int i = 0; i < keys.Count; i++)
                {
                    labelDetails[i].Item = keys[i].Item;
                }

                ScannerInfoList = new ObservableCollection<ScannerInfo>
                {
                    new ScannerInfo(this, Translate, labelDetails, newLabelIsChecked, IsNewLabelEnabled, OnUpdateView)
                    {
                        UndefinedKeysMode = UndefinedKeysMode
                    }
                };

                // Auto picks SSCC if a required SSCC key exists, else GTIN if a required GTIN key
                // exists, else any SSCC key, else any GTIN key, else SSCC. For example, a required
                // GTIN with an optional SSCC gives GTINScanner.
                ScannerType scannerType = await dataRepository.GetScanTriggerType();

                if (scannerType == ScannerType.Auto)
                {
                    // Check if SSCC is required in template categories
                    var isSSCCrequired = keys.Any(x => x.Key == "SSCC" && x.IsRequired);
                    // Check if GTIN is required in template categories
                    var isGTINrequired = keys.Any(x => x.Key == "GTIN" && x.IsRequired);

                    if (isSSCCrequired)
                    {
                        // If required sscc is found in template
                        State.ScannerTriggerType = ScannerType.SSCCScanner;
                    }
                    else if (isGTINrequired)
                    {
                        // Fallback
                        // If GTIN is found and is it required
                        State.ScannerTriggerType = ScannerType.GTINScanner;
                    }
                    else
                    {
                        // Check if template holds SSCC
                        isSSCCrequired = keys.Any(x => x.Key == "SSCC");
                        // Check if template holds GTIN
                        isGTINrequired = keys.Any(x => x.Key == "GTIN");

                        if (isSSCCrequired)
                        {
                            // If SSCC is found in template
                            State.ScannerTriggerType = ScannerType.SSCCScanner;
                        }
                        else if (isGTINrequired)
                        {
                            // Fallback
                            // If GTIN is found
                            State.ScannerTriggerType = ScannerType.GTINScanner;
                        }
                        else
                        {
                            // Last fallback
                            // SSCC should be found in any template 
                            // it is checked in template validator
                            State.ScannerTriggerType = ScannerType.SSCCScanner;
                        }
                    }
                }
                else
                {
                    State.ScannerTriggerType = scannerType;
                }

                // Assigned last, after three awaits. Code that runs before this point, including
                // LoadOrderInfo during OnCreate, reads organisation as it was before.
                organisation = await organizationRepository.GetOrganization();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Loads the count type used by GenerateReport. A failure is passed to ExceptionHandler and
        /// leaves the type at its default.
        /// </summary>
        private async void LoadConfigs()
        {
            try
            {
                PODataLines poheaderdataLines = await dataRepository.GetPOHeaderDataLines();
                purchaseOrderCountType = poheaderdataLines.CountType;
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Builds the report from complete labels (only unsent ones when onlyUnsent). With
        /// purchaseOrderCategory it reloads that order's lines and matches labels by GTIN or
        /// ExternalTradeItemNo. Without it, it starts from the lines attached to the labels. An
        /// exception in either branch leaves the result null.
        /// </summary>
        private PurchaseOrderReportModel GenerateReport(bool onlyUnsent = false)
        {
            PurchaseOrderReportModel report = null;
            try
            {
                if (!string.IsNullOrEmpty(purchaseOrderCategory) && scannerInfoList != null && scannerInfoList.Any())
                {
                    var warehouse = dataRepository.GetWarehouse(organisation.OrganisationId);
                    var scannerwarehouseExternalId = warehouse?.ExternalId;
                    var purchaseOrders = purchaseOrderRepository.GetPurchaseOrders(purchaseOrderCategory, scannerwarehouseExternalId);
                    if (purchaseOrders != null && purchaseOrders.Any())
                    {
                        purchaseOrders = purchaseOrders.OrderBy(x => x.LineNumber.ToInt()).ToList();
                        List<PurchaseOrder> purchaseOrdersFiltered = new List<PurchaseOrder>();
                        foreach (var purchaseOrder in purchaseOrders)
                        {
                            // Keeps one line per item: a line is skipped when an earlier kept line
                            // has the same numeric GTIN or the same ExternalTradeItemNo.
                            // Convert.ToInt64 makes "0012" and "12" equal here.
                            if (purchaseOrdersFiltered.Any())
                            {
                                if (purchaseOrdersFiltered.FirstOrDefault(x => Convert.ToInt64(x.GTIN) == Convert.ToInt64(purchaseOrder.GTIN) || x.ExternalTradeItemNo == purchaseOrder.ExternalTradeItemNo) == null)
                                {
                                    purchaseOrdersFiltered.Add(purchaseOrder);
                                }
                            }
                            else
                            {
                                purchaseOrdersFiltered.Add(purchaseOrder);
                            }
                        }

                        // The pallet total comes from the first line's TotalNoOfPalletsCount
                        // rounded up. The quantity total adds QTYOrderd over all lines, counting
                        // null as 0.
                        int totalPalletNumber = (int)Math.Ceiling(purchaseOrders.FirstOrDefault().TotalNoOfPalletsCount);
                        var totalQuantity = purchaseOrders.Sum(x => x.QTYOrderd ?? 0);

                        report = new PurchaseOrderReportModel(purchaseOrderCountType, purchaseOrderCategory, totalPalletNumber, totalQuantity);

                        foreach (var purchaseOrderFiltered in purchaseOrdersFiltered)
                        {
                            // Inside Any, a detail matches when it is a GTIN equal after
                            // ClearLeadingZeros, or an ExternalTradeItemNo equal as text. This
                            // local list shadows the field and is consumed by the distribution
                            // below.
                            var scannerInfoList = this.scannerInfoList.Where(x => x.IsDataComplete && ((onlyUnsent && !x.IsSent) || !onlyUnsent) && x.ScannerInfoDetails.Any(y => y.Key == "GTIN" && !string.IsNullOrEmpty(y.Value) && !string.IsNullOrEmpty(purchaseOrderFiltered.GTIN) && y.Value.ClearLeadingZeros() == (purchaseOrderFiltered.GTIN.ClearLeadingZeros()) || (y.Key == "ExternalTradeItemNo" && !string.IsNullOrEmpty(y.Value) && !string.IsNullOrEmpty(purchaseOrderFiltered.ExternalTradeItemNo) && y.Value == purchaseOrderFiltered.ExternalTradeItemNo))).ToList();

                            // Labels without a NumberOfUnitsContained detail count as 0. An empty
                            // or non-numeric value throws, which makes the whole report null
                            // through the catch.
                            var numberOfUnitsContained = scannerInfoList.Select(x => x.ScannerInfoDetails.FirstOrDefault(y => y.Key == "NumberOfUnitsContained") != null ? int.Parse(x.ScannerInfoDetails.FirstOrDefault(y => y.Key == "NumberOfUnitsContained").Value) : 0).ToList();

                            // Stawiany/nieprzyjete(wszystkie)
                            List<PurchaseOrder> purchaseOrdersByGTIN = purchaseOrders.Where(x => x.GTIN.ClearLeadingZeros() == purchaseOrderFiltered.GTIN.ClearLeadingZeros() || x.ExternalTradeItemNo == purchaseOrderFiltered.ExternalTradeItemNo).OrderBy(x => x.LineNumber.ToInt()).OrderBy(x => x.SubLineNumber.ToInt()).ToList();
                            foreach (PurchaseOrder purchaseOrder in purchaseOrdersByGTIN)
                            {
                                int palletsDone = 0;
                                int quantity = 0;
                                // Every line except the last takes labels from the end of the list
                                // until its quantity reaches the line's missing quantity. The
                                // check comes before each take, so the last label taken can
                                // overshoot. For example, missing 100 and labels of 40, 50 and 30
                                // units take 30, then 50, then 40, giving 120.
                                if (purchaseOrdersByGTIN.LastOrDefault() != purchaseOrder)
                                {
                                    // Normalne Linijki(innych SSCC)
                                    if (numberOfUnitsContained.Count > 0)
                                    {
                                        for (int j = numberOfUnitsContained.Count - 1; j >= 0; j--)
                                        {
                                            if (quantity >= purchaseOrder.GetMissingQty()) break;
                                            scannerInfoList[j].PurchaseOrderForReport = purchaseOrder;
                                            quantity += numberOfUnitsContained[j];
                                            numberOfUnitsContained.RemoveAt(j);
                                            scannerInfoList.RemoveAt(j);
                                            // With ByPallet, each label taken counts as one pallet
                                            // for this line.
                                            if (purchaseOrderCountType == PODataCountType.ByPallet)
                                            {
                                                palletsDone++;
                                            }
                                        }
                                        // With ByQuantity, the line counts its full rounded-up
                                        // NoOfPalletsCount only when the taken units cover its
                                        // missing quantity; otherwise it counts 0.
                                        if (purchaseOrderCountType == PODataCountType.ByQuantity)
                                        {
                                            if (purchaseOrder.QTYOrderd.HasValue && quantity >= purchaseOrder.GetMissingQty())
                                            {
                                                palletsDone = (int)Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Ostatnia Linijka(zostaje przepisanie wszystkich wartości z tabeli do tej linijki)
                                    if (numberOfUnitsContained.Count > 0)
                                    {
                                        foreach (var scannerInfo in scannerInfoList)
                                        {
                                            scannerInfo.PurchaseOrderForReport = purchaseOrder;
                                        }
                                        quantity = numberOfUnitsContained.Sum(x => x);
                                        if (purchaseOrderCountType == PODataCountType.ByPallet)
                                        {
                                            palletsDone = numberOfUnitsContained.Count;
                                        }
                                        else
                                        {
                                            if (purchaseOrder.QTYOrderd.HasValue && quantity >= purchaseOrder.GetMissingQty())
                                            {
                                                palletsDone = (int)Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                                            }
                                        }
                                        numberOfUnitsContained.Clear();
                                        scannerInfoList.Clear();
                                    }
                                }
                                // Every line of the item is inserted, including those that
                                // received nothing. This branch passes no despatch advice number.
                                report.InsertPurchaseOrderReportItem(
                                    purchaseOrder,
                                    palletsDone, quantity,
                                    null);
                            }
                        }
                    }
                }
                else if (scannerInfoList != null && scannerInfoList.Any())
                {
                    // Starts from the distinct lines attached to labels, using
                    // ToStringEqualityComparer. Labels without a PurchaseOrder do not contribute
                    // here.
                    List<PurchaseOrder> purchaseOrdersInBuffer = scannerInfoList.Where(x => x.PurchaseOrder != null).Select(x => x.PurchaseOrder).Distinct(new ToStringEqualityComparer<PurchaseOrder>()).ToList();

                    if (purchaseOrdersInBuffer != null && purchaseOrdersInBuffer.Any())
                    {
                        List<string> purchaseOrderNumber = purchaseOrdersInBuffer.Select(x => x.Purchaseorder).Distinct().ToList();
                        // The header adds rounded-up pallet counts and ordered quantities over the
                        // distinct lines. When several order numbers are involved, the title joins
                        // them with ", " and the list itself is passed too.
                        var palletsNumber = purchaseOrdersInBuffer.Sum(x => (int)Math.Ceiling(x.NoOfPalletsCount));
                        var totalQuantity = purchaseOrdersInBuffer.Sum(x => (x.QTYOrderd ?? 0));
                        report = new PurchaseOrderReportModel(purchaseOrderCountType, purchaseOrderNumber.Count > 1 ? purchaseOrderNumber.ListToString(", ") : purchaseOrderNumber.FirstOrDefault(), palletsNumber, totalQuantity, purchaseOrderNumber.Count > 1 ? purchaseOrderNumber : null, true);

                        foreach (PurchaseOrder scannerPurchaseOrder in purchaseOrdersInBuffer)
                        {
                            var scannerInfoList = this.scannerInfoList.Where(x => x.IsDataComplete && ((onlyUnsent && !x.IsSent) || !onlyUnsent) && ((x.PurchaseOrder.GTIN.ClearLeadingZeros() == scannerPurchaseOrder.GTIN.ClearLeadingZeros() || x.PurchaseOrder.ExternalTradeItemNo == scannerPurchaseOrder.ExternalTradeItemNo) && x.PurchaseOrder.Purchaseorder == scannerPurchaseOrder.Purchaseorder)).ToList();

                            if (scannerInfoList != null && scannerInfoList.Any())
                            {
                                var numberOfUnitsContained = scannerInfoList.Select(x => x.ScannerInfoDetails.FirstOrDefault(y => y.Key == "NumberOfUnitsContained") != null ? int.Parse(x.ScannerInfoDetails.FirstOrDefault(y => y.Key == "NumberOfUnitsContained").Value) : 0).ToList();

                                Warehouse warehouse = dataRepository.GetWarehouse(organisation.OrganisationId);
                                // Reloads all lines of that order in the warehouse with the same
                                // GTIN or ExternalTradeItemNo. Units are then spread over them
                                // with the same rules as the first branch.
                                var forStockTakingPurchaseOrders = purchaseOrderRepository.GetPurchaseOrders(scannerPurchaseOrder.Purchaseorder, warehouse?.ExternalId).Where(x => (!string.IsNullOrEmpty(x.GTIN) && !string.IsNullOrEmpty(scannerPurchaseOrder.GTIN) && (x.GTIN.ClearLeadingZeros() == scannerPurchaseOrder.GTIN.ClearLeadingZeros())) || x.ExternalTradeItemNo == scannerPurchaseOrder.ExternalTradeItemNo).ToList();
                                List<PurchaseOrder> purchaseOrdersByGTIN = forStockTakingPurchaseOrders.OrderBy(x => x.LineNumber.ToInt()).OrderBy(x => x.SubLineNumber.ToInt()).ToList();
                                // The distinct non-empty despatch advice ids of the matched
                                // labels, joined with ",", go into every report item for this
                                // item.
                                var despatchAdviceNumber = scannerInfoList.Select(x => x.DespatchAdvice != null ? x.DespatchAdvice.DespatchAdviceIdentification : null).Distinct().Where(x => !string.IsNullOrEmpty(x)).ToList().ListToString(",");
                                foreach (PurchaseOrder purchaseOrder in purchaseOrdersByGTIN)
                                {
                                    int palletsDone = 0;
                                    int quantity = 0;
                                    if (purchaseOrdersByGTIN.LastOrDefault() != purchaseOrder)
                                    {
                                        // Normalne Linijki(innych SSCC)
                                        if (numberOfUnitsContained.Count > 0)
                                        {
                                            for (int j = numberOfUnitsContained.Count - 1; j >= 0; j--)
                                            {
                                                if (quantity >= purchaseOrder.GetMissingQty()) break;
                                                scannerInfoList[j].PurchaseOrderForReport = purchaseOrder;
                                                quantity += numberOfUnitsContained[j];
                                                numberOfUnitsContained.RemoveAt(j);
                                                scannerInfoList.RemoveAt(j);
                                                if (purchaseOrderCountType == PODataCountType.ByPallet)
                                                {
                                                    palletsDone++;
                                                }
                                            }
                                            if (purchaseOrderCountType == PODataCountType.ByQuantity)
                                            {
                                                if (purchaseOrder.QTYOrderd.HasValue && quantity >= purchaseOrder.GetMissingQty())
                                                {
                                                    palletsDone = (int)Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Ostatnia Linijka(zostaje przepisanie wszystkich wartości z tabeli do tej linijki)
                                        if (numberOfUnitsContained.Count > 0)
                                        {
                                            foreach (var scannerInfo in scannerInfoList)
                                            {
                                                scannerInfo.PurchaseOrderForReport = purchaseOrder;
                                            }
                                            quantity = numberOfUnitsContained.Sum(x => x);
                                            if (purchaseOrderCountType == PODataCountType.ByPallet)
                                            {
                                                palletsDone = numberOfUnitsContained.Count;
                                            }
                                            else
                                            {
                                                if (purchaseOrder.QTYOrderd.HasValue && quantity >= purchaseOrder.GetMissingQty())
                                                {
                                                    palletsDone = (int)Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                                                }
                                            }
                                            numberOfUnitsContained.Clear();
                                            scannerInfoList.Clear();
                                        }
                                    }

                                    report.InsertPurchaseOrderReportItem(
                                        purchaseOrder,
                                        palletsDone, quantity,
                                        despatchAdviceNumber);
                                }
                            }
                        }
                    }
                    // Labels that have an advice but no order line are only logged. Their advice's
                    // order number is listed so the missing lines can be traced.
                    if (this.scannerInfoList.Any(x => x.PurchaseOrder == null && x.DespatchAdvice != null))
                    {
                        List<string> referencingPurchaseOrderNumbers = this.scannerInfoList.Where(x => x.PurchaseOrder == null && x.DespatchAdvice != null).Select(x => x.DespatchAdvice.PurchaseOrder).ToList();
                        if (referencingPurchaseOrderNumbers != null && referencingPurchaseOrderNumbers.Any())
                        {
                            QuaneTo.Core.Utils.Logger.Instance.SendLog("Referencing Purchase Orders are missing: " + referencingPurchaseOrderNumbers.ListToString(","));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            return report;
        }

        /// <summary>
        /// Builds a report of unsent labels only. If it has items, it is shown through an
        /// IPurchaseOrderReport when one is registered, or else as a text alert. Without items, it
        /// accepts directly or asks. In continuous scanning the user can send and keep scanning
        /// (Continue) or send and leave (Finish).
        /// </summary>
        private async void OnAcceptPreview()
        {
            try
            {
                acceptLock = true;
                PurchaseOrderReportModel report = GenerateReport(true);

                if (report != null && report.PurchaseOrderReportItems != null && report.PurchaseOrderReportItems.Any())
                {
                    // TryResolve leaves the report service null when none is registered, which
                    // selects the plain alert path below.
                    Mvx.TryResolve(out IPurchaseOrderReport purchaseOrderReport);
                    if (purchaseOrderReport != null)
                    {
                        purchaseOrderReport.ShowReport(report, () =>
                        {
                            if (IsContinuousScanningEnabled)
                            {
                                Notificator.ShowAlert(Translate.GetText("SendTransactionAndContinueAlert"), Translate.GetText("Continue"), Translate.GetText("Finish"), () => OnSendQuickTransactions(report), () => OnAccept(report));
                            }
                            else
                            {
                                OnAccept(report);
                            }
                        });
                    }
                    else
                    {
                        // The alert text is each report item's ToString on its own line.
                        string reportInfo = string.Empty;
                        foreach (var reportItem in report.PurchaseOrderReportItems)
                        {
                            reportInfo += reportItem + "\n";
                        }
                        if (IsContinuousScanningEnabled)
                        {
                            Notificator.ShowAlert(Translate.GetText("SendTransactionAndContinueAlert"), Translate.GetText("Continue"), Translate.GetText("Finish"), () => OnSendQuickTransactions(report), () => OnAccept(report));
                        }
                        else
                        {
                            Notificator.ShowAlert(
                                string.Format(Translate.GetText("PurchaseOrderScannedInfoText"), purchaseOrderCategory)
                                + " " +
                                report.Scanned, reportInfo, Translate.GetText("Yes"), Translate.GetText("No"), () => OnAccept(report));
                        }
                    }
                }
                else
                {
                    if (UndefinedKeysMode)
                    {
                        OnAccept();
                    }
                    else
                    {
                        if (IsContinuousScanningEnabled)
                        {
                            Notificator.ShowAlert(Translate.GetText("SendTransactionAndContinueAlert"), Translate.GetText("Continue"), Translate.GetText("Finish"), () => OnSendQuickTransactions(), () => OnAccept());
                        }
                        else
                        {
                            // The first button is labelled No and does nothing; the second, Yes,
                            // runs OnAccept.
                            Notificator.ShowAlert(Translate.GetText("AcceptAlert"), Translate.GetText("No"), Translate.GetText("Yes"), null, () => OnAccept());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                // Prevent double sending alert
                await Task.Delay(500);
                // Released only after the 500 ms delay, so the button stays blocked briefly even
                // after an exception.
                acceptLock = false;
            }
        }

        /// <summary>
        /// The pallet count and sync badge are refreshed in finally, so they update even when
        /// synchronization fails.
        /// </summary>
        private async Task OnSync()
        {
            try
            {
                await base.OnSychronization();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                this.PalletsNumber = CountCompletedLabels();
                UpdateTransactionsToSync();
            }
        }

        /// <summary>
        /// The first call runs the action and blocks calls for the next 500 ms. Calls in that
        /// window are dropped, not queued. The flag is released on the main thread.
        /// </summary>
        private void TransactionDelayLock(Action transactionAction)
        {
            if (!lockTransaction)
            {
                lockTransaction = true;
                RunInAsync(async () =>
                {
                    await Task.Delay(500);
                    RunOnMainThread(()=>
                    {
                        lockTransaction = false;
                    });;
                });
            }
            else
            {
                return;
            }

            transactionAction?.Invoke();
        }

        /// <summary>
        /// For each complete unsent label, it clones the quick transaction template, fills it and
        /// counts its completed elements. Only a full match is saved locked, turned into
        /// transactions and marked sent, with its despatch advice marked received. Incomplete ones
        /// are logged. Then it syncs, unless finishing, and updates the order with the report. When
        /// finishing, it navigates back.
        /// </summary>
        private void OnSendQuickTransactions(PurchaseOrderReportModel report = null, bool finish = false)
        {
            TransactionDelayLock(() =>
            {
                RunInAsync(async () =>
                {
                    try
                    {
                        // Without a quick transaction template and question in State, nothing is
                        // sent, but the finally and the finish navigation still run.
                        if (State.ScannerTemporaryForQuickTransaction != null && State.ScannerQuestionForQuickTransaction != null && ScannerInfoList != null && ScannerInfoList.Any())
                        {
                            var scannerInfoToSend = ScannerInfoList.Where(x => x.IsDataComplete && !x.IsSent);
                            if (scannerInfoToSend != null && scannerInfoToSend.Any())
                            {
                                foreach (var scannedForTransaction in scannerInfoToSend)
                                {
                                    Temporary temporary = State.ScannerTemporaryForQuickTransaction.Clone();
                                    FillData(temporary, scannedForTransaction);
                                    temporary.CalculateCompletedElements(State.ScannerQuestionForQuickTransaction);
                                    // Labels that don't fill every required element stay unsent
                                    // and keep counting in PalletsNumber.
                                    if (temporary.CompletedElements == State.ScannerQuestionForQuickTransaction.RequiredElements)
                                    {
                                        temporary.IsLocked = true;
                                        temporaryRepository.SaveTemporary(temporary);
                                        transactionRepository.TryCreateTransactionsFromTemporary(temporary.ObjectId, temporary.LocationId, temporary.ControlId, deviceInfo.ID);
                                        scannedForTransaction.IsSent = true;
                                        if (scannedForTransaction.DespatchAdvice != null)
                                        {
                                            desadvRepository.MarkDespatchAdviceAsReceived(scannedForTransaction.DespatchAdvice.ID, organisation.OrganisationId.ToString(), DespatchAdviceStatus.Accepted);
                                            // DoneStatus is also set on the attached advice object
                                            // after the repository call.
                                            scannedForTransaction.DespatchAdvice.DoneStatus = true;
                                        }
                                    }
                                    else
                                    {
                                        // The log lists each detail as Id-Key=Value, the missing
                                        // order or advice links, and then every template category
                                        // with its answer.
                                        string errorMessage = scannedForTransaction.ScannerInfoDetails.Select(x => x.Id + "-" + x.Key + "=" + x.Value).ToList().ListToString("\n");
                                        if (scannedForTransaction.PurchaseOrder == null)
                                        {
                                            errorMessage += "Missing Purchase Order" + "\n";
                                        }
                                        if (scannedForTransaction.DespatchAdvice == null)
                                        {
                                            errorMessage += "Missing Despatch Advice" + "\n";
                                        }
                                        errorMessage += "Missing required categories values in transaction:" + "\n";
                                        errorMessage += temporary.Categories.Select(x => $"{x.CategoryID}={x.CategoryAnswer}").ToList().ListToString("\n");
                                        QuaneTo.Core.Utils.Logger.Instance.SendLog(errorMessage, "PremiumScannerViewModel.OnSendQuickTransactions()");
                                    }
                                }
                            }

                            UpdateTransactionsToSync();

                            // While IsAnimating is set, both the synchronization and
                            // UpdatePurchaseOrder are skipped.
                            if (!IsAnimating)
                            {
                                if (!finish)
                                {
                                    await OnSychronization();
                                }
                                if (report != null)
                                {
                                    await UpdatePurchaseOrder(report, purchaseOrderCountType);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler(e);
                    }
                    finally
                    {
                        this.PalletsNumber = CountCompletedLabels();
                        UpdateTransactionsToSync();
                    }

                    // Runs after the finally, so a finishing call navigates back even when sending
                    // threw.
                    if (finish)
                    {
                        State.ClearTradeItems();
                        if (State.NavigateBackToPurchaseOrders)
                        {
                            base.GalnolioShowViewModel<PurchaseOrdersViewModel>();
                        }
                        else if (State.NavigateBackToDispatchAdvice)
                        {
                            base.GalnolioShowViewModel<DespatchAdviceViewModel>();
                        }
                        else
                        {
                            base.GalnolioShowViewModel<MainViewModel>();
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Counts transactions with GetTransactionCount(false). A count of 0 hides the badge, and
        /// counts above 99 show "99+", for example 150 gives "99+".
        /// </summary>
        private void UpdateTransactionsToSync()
        {
            try
            {
                int count = transactionRepository.GetTransactionCount(false);

                SyncInfoVisible = count > 0;
                SyncNumber = (count > 99) ? "99+" : count.ToString();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Copies label data into the transaction categories in three passes. First, detail values
        /// by category id. Second, the NewLabelState flag. Third, for template and non-mandatory
        /// categories, dims from the despatch advice, then from the purchase order only when the
        /// answer is still empty, then line numbers from PurchaseOrderForReport. "N/A" dims are
        /// skipped.
        /// </summary>
        private void FillData(Transaction transaction, ScannerInfo scannedForTransaction)
        {
            if (scannedForTransaction.ScannerInfoDetails != null && scannedForTransaction.ScannerInfoDetails.Any())
            {
                foreach (var labelDetail in scannedForTransaction.ScannerInfoDetails)
                {
                    TransactionCategory transactionCategory =
                    transaction.Categories.FirstOrDefault(x => x.CategoryID == labelDetail.CategoryId);

                    if (transactionCategory != null)
                    {
                        transactionCategory.CategoryAnswer = labelDetail.Value;
                        transactionCategory.IsValid = true;
                    }
                }
                if (newLabelCategory != null)
                {
                    TransactionCategory isEnableCategory =
                    transaction.Categories.FirstOrDefault(x => x.CategoryID == newLabelCategory.CategoryId);
                    if (isEnableCategory != null)
                    {
                        isEnableCategory.CategoryAnswer = scannedForTransaction.IsEnable.ToString();
                    }
                }
                // Template keys are turned back into categories so they can also be filled from
                // order and advice dims by their DimName.
                var categoriesEnabled = keys.Select(x => new ScannerCategory(x.CategoryId, x.Item.DimName, x.Item, x.Item.CategoryIsMandatory)).ToList();
                List<ScannerCategory> categories = new List<ScannerCategory>();
                categories.AddRange(categoriesEnabled);
                categories.AddRange(notRequiredCategories);

                if (categories.Any())
                {
                    foreach (var notRequiredCategory in categories)
                    {
                        TransactionCategory transactionCategory =
                        transaction.Categories.FirstOrDefault(x => x.CategoryID == notRequiredCategory.CategoryId);

                        if (transactionCategory != null)
                        {
                            // An advice dim overwrites any answer already set from the label's own
                            // details.
                            if (scannedForTransaction.DespatchAdvice != null)
                            {
                                var identicalCategory = scannedForTransaction.DespatchAdvice.GetDim(notRequiredCategory.DimName);

                                if (identicalCategory != null && !string.IsNullOrEmpty(identicalCategory.Item2) && identicalCategory.Item2 != "N/A")
                                {
                                    transactionCategory.CategoryAnswer = identicalCategory.Item2;
                                    transactionCategory.IsValid = true;
                                }
                            }
                            // The purchase order only fills answers that are still empty after the
                            // details and advice passes.
                            if (scannedForTransaction.PurchaseOrder != null && string.IsNullOrEmpty(transactionCategory.CategoryAnswer))
                            {
                                var identicalCategory = scannedForTransaction.PurchaseOrder.GetDim(notRequiredCategory.DimName);

                                if (identicalCategory != null && !string.IsNullOrEmpty(identicalCategory.Item2) && identicalCategory.Item2 != "N/A")
                                {
                                    transactionCategory.CategoryAnswer = identicalCategory.Item2;
                                    transactionCategory.IsValid = true;
                                }
                            }
                            // Line numbers from the report assignment override earlier answers, so
                            // the transaction points at the order line GenerateReport gave this
                            // label.
                            if (scannedForTransaction.PurchaseOrderForReport != null)
                            {
                                if (notRequiredCategory.DimName == "OrderLineNumber")
                                {
                                    var identicalCategory = scannedForTransaction.PurchaseOrderForReport.GetDim("OrderLineNumber");
                                    if (identicalCategory.Item2 != "N/A")
                                    {
                                        transactionCategory.CategoryAnswer = identicalCategory.Item2;
                                        transactionCategory.IsValid = true;
                                    }
                                }
                                else if (notRequiredCategory.DimName == "OrderSubLineNumber")
                                {
                                    var identicalCategory = scannedForTransaction.PurchaseOrderForReport.GetDim("OrderSubLineNumber");
                                    if (identicalCategory.Item2 != "N/A")
                                    {
                                        transactionCategory.CategoryAnswer = identicalCategory.Item2;
                                        transactionCategory.IsValid = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When every label is sent, including when the list is empty, it clears trade items and
        /// returns to the purchase order list, the despatch advice list or the main screen.
        /// Continuous scanning sends and finishes through OnSendQuickTransactions. Single scanning
        /// writes the unsent labels into State for the previous screen and goes back.
        /// </summary>
        private async void OnAccept(PurchaseOrderReportModel report = null)
        {
            if (ScannerInfoList.All(x => x.IsSent))
            {
                State.ClearTradeItems();
                if (State.NavigateBackToPurchaseOrders)
                {
                    base.GalnolioShowViewModel<PurchaseOrdersViewModel>();
                }
                else if (State.NavigateBackToDispatchAdvice)
                {
                    base.GalnolioShowViewModel<DespatchAdviceViewModel>();
                }
                else
                {
                    base.GalnolioShowViewModel<MainViewModel>();
                }
            }
            else
            {
                if (IsContinuousScanningEnabled)
                {
                    OnSendQuickTransactions(report, true);
                }
                else
                {
                    // TradeItemElements is reused and cleared rather than replaced, so any holder
                    // of the dictionary sees the new values.
                    if (State.TradeItemElements == null)
                    {
                        State.TradeItemElements = new Dictionary<string, string>();
                    }
                    else
                    {
                        State.TradeItemElements.Clear();
                    }

                    foreach (var scanner in scannerInfoList.Where(x => !x.IsSent))
                    {
                        State.TradeItemElements.Add("RequirePalletLabel", scanner.IsEnable.ToString());

                        foreach (var detail in scanner.ScannerInfoDetails)
                        {
                            // Dictionary.Add throws on a key that is already present. The empty
                            // catch keeps the first value for that key.
                            try
                            {
                                State.TradeItemElements.Add(detail.Key, detail.Value);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        // Order line numbers are added before advice and order dims. The checks
                        // that follow skip existing keys, so the priority is label details, then
                        // line numbers, then advice dims, then order dims.
                        if (scanner.PurchaseOrderForReport != null)
                        {
                            Tuple<string, string> orderLineNumber = scanner.PurchaseOrderForReport.GetDim("OrderLineNumber");
                            if (orderLineNumber != null && orderLineNumber.Item2 != "N/A")
                            {
                                State.TradeItemElements.Add(orderLineNumber.Item1, orderLineNumber.Item2);
                            }
                            Tuple<string, string> orderSubLineNumber = scanner.PurchaseOrderForReport.GetDim("OrderSubLineNumber");
                            if (orderSubLineNumber != null && orderSubLineNumber.Item2 != "N/A")
                            {
                                State.TradeItemElements.Add(orderSubLineNumber.Item1, orderSubLineNumber.Item2);
                            }
                        }
                        if (scanner.DespatchAdvice != null)
                        {
                            Dictionary<string, string> despatchAdviceData = scanner.DespatchAdvice.GetDims();
                            Dictionary<string, string> despatchAdviceDataToAdd = despatchAdviceData?.Where(x => !State.TradeItemElements.ContainsKey(x.Key)).ToDictionary(x => x.Key, y => y.Value);

                            if (despatchAdviceDataToAdd != null && despatchAdviceDataToAdd.Any())
                            {
                                foreach (var despatchAdviceDataToAddElement in despatchAdviceDataToAdd)
                                {
                                    State.TradeItemElements.Add(despatchAdviceDataToAddElement.Key, despatchAdviceDataToAddElement.Value);
                                }
                            }
                        }
                        if (scanner.PurchaseOrder != null)
                        {
                            Dictionary<string, string> purchaseOrderData = scanner.PurchaseOrder.GetDims();
                            Dictionary<string, string> purchaseOrderDataToAdd = purchaseOrderData?.Where(x => !State.TradeItemElements.ContainsKey(x.Key)).ToDictionary(x => x.Key, y => y.Value);

                            if (purchaseOrderDataToAdd != null && purchaseOrderDataToAdd.Any())
                            {
                                foreach (var purchaseOrderDataToAddElement in purchaseOrderDataToAdd)
                                {
                                    State.TradeItemElements.Add(purchaseOrderDataToAddElement.Key, purchaseOrderDataToAddElement.Value);
                                }
                            }
                        }
                    }
                    // Only the first label feeds the advanced scanner result. Details with an Id
                    // (an AI) become GS1Details.
                    var gs1Details = new List<GS1Details>();
                    var packageIndicatorRemarks = "";
                    foreach (var key in ScannerInfoList.FirstOrDefault().ScannerInfoDetails)
                    {
                        if (key.Id != null)
                        {
                            gs1Details.Add(new GS1Details
                            {
                                ID = key.Id,
                                Description = key.Key,
                                Value = key.Value
                            });
                        }
                    }

                    if (gs1Details.Count > 0)
                    {
                        // With any AI details, the remarks are the GS1-128 text built from all the
                        // first label's details. Otherwise they are the value of its first detail,
                        // which may be null.
                        packageIndicatorRemarks = GS1128Generator.Generate(ScannerInfoList.FirstOrDefault().ScannerInfoDetails.ToList());
                        State.AdvancedScannerResult = new AdvancedScannerResult(packageIndicatorRemarks, gs1Details);
                    }
                    else
                    {
                        packageIndicatorRemarks = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault()?.Value;
                        State.AdvancedScannerResult = new AdvancedScannerResult(packageIndicatorRemarks, null);
                    }

                    // Fills the category that requested a scan. A single label with a single
                    // detail gives that value. Otherwise the "Barcode" detail is used, or in
                    // single scan mode the detail whose Item has the same category id. The request
                    // is cleared only when a value was found.
                    if (State.QrcodeBarcodeCategoryToFill != null)
                    {
                        if (ScannerInfoList != null
                            && ScannerInfoList.Count == 1
                            && ScannerInfoList.FirstOrDefault().ScannerInfoDetails != null
                            && ScannerInfoList.FirstOrDefault().ScannerInfoDetails.Count == 1)
                        {
                            var scannerInfoDetailFromScannerInfo = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault();
                            if (scannerInfoDetailFromScannerInfo != null)
                            {
                                State.QrcodeBarcodeCategoryToFill.Value = scannerInfoDetailFromScannerInfo.Value;
                                State.QrcodeBarcodeCategoryToFill = null;
                            }
                        }
                        else
                        {
                            var barcode = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault(x => x.Key == "Barcode");
                            if (barcode != null)
                            {
                                State.QrcodeBarcodeCategoryToFill.Value = barcode.Value;
                                State.QrcodeBarcodeCategoryToFill = null;
                            }
                            else if (!IsContinuousScanningEnabled)
                            {
                                var category = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault(x => x.Item != null && x.Item.CategoryId.Value == State.QrcodeBarcodeCategoryToFill.Category.CategoryId);
                                if (category != null)
                                {
                                    State.QrcodeBarcodeCategoryToFill.Value = category.Value;
                                    State.QrcodeBarcodeCategoryToFill = null;
                                }
                            }
                        }
                    }

                    // Calls the base OnBack directly, which skips the confirmation alert of this
                    // class's OnBack.
                    base.OnBack();

                    // In UndefinedKeysMode, the scanned value is published so other screens can
                    // search by it.
                    if (UndefinedKeysMode && packageIndicatorRemarks != null)
                    {
                        this.Messenger.Publish(new ScannerCodeSearchMessage(this, packageIndicatorRemarks));
                    }
                }
            }
        }

        /// <summary>
        /// Sets up an 8 s timer that stops itself on its first tick. In continuous scanning, if the
        /// first label is still incomplete, it opens the edit screen with that label and the
        /// ignored keys. The best before date subscription is dropped first and renewed by
        /// OnResume.
        /// </summary>
        private void ConfigureTimer()
        {
            newScannedLabelTimer = Mvx.Resolve<ITimer>();
            newScannedLabelTimer.Interval = 8000;
            newScannedLabelTimer.OnTick = () =>
            {
                newScannedLabelTimer.Stop();
                if (IsContinuousScanningEnabled)
                {
                    var info = ScannerInfoList.FirstOrDefault();
                    if (info != null && !info.IsDataComplete)
                    {
                        try
                        {
                            State.ScannerInfoToEdit = info;
                            State.IgnoredScannerInfo = ignoredKeys;
                        }
                        catch (Exception)
                        {
                        }

                        if (PremiumScannerViewModel.bestBeforeDateExpiredMessageToken != null && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
                        {
                            Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(PremiumScannerViewModel.bestBeforeDateExpiredMessageToken);
                        }
                        base.ShowViewModel<PremiumScannerEditViewModel>();
                    }
                }
            };
        }

        /// <summary>
        /// Clears every scanned code, whatever the index. With a single label the label is emptied
        /// in place, so the list never becomes empty. Otherwise the pallet count is decremented and
        /// the label removed on the main thread. Failures are logged as fatal with the index and
        /// list count.
        /// </summary>
        private void RemoveScannedInfoElement(int index)
        {
            scannedCodes?.Clear();

            try
            {
                if (ScannerInfoList.Count == 1)
                {
                    ScannerInfoList.FirstOrDefault()?.ClearList();
                    this.IsAcceptEnable = false;
                    this.PalletsNumber = 0;
                    if (UndefinedKeysMode)
                    {
                        ScannerInfoList.FirstOrDefault().IsDataComplete = false;
                    }
                }
                else
                {
                    this.RunOnMainThread(() =>
                    {
                        if (this.PalletsNumber > 0)
                        {
                            this.PalletsNumber--;
                        }

                        ScannerInfoList.RemoveAt(index);
                    });
                }
            }
            catch (Exception e)
            {
                string errorMessage = "PremiumScannerViewModel.RemoveScannedInfoElement Exception for \n" + $"index = {index} \nScannerInfoList.Count = {ScannerInfoList.Count} Exception = {e}";
                this.LoggerInstance.Fatal(errorMessage);
                QuaneTo.Core.Utils.Logger.Instance.SendLog(errorMessage, null, LogType.Fatal);
            }
        }

        /// <summary>
        /// Asks first. With a single label it also resets isFirstScanning, so the timer starts
        /// again on the next scan. With several labels it removes matching scanned codes and
        /// decrements the pallet count only if the removed label was complete.
        /// </summary>
        private void RemoveScannedInfoByElement(ScannerInfo elementToDelete)
        {
            Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () =>
            {
                try
                {
                    if (ScannerInfoList.Count == 1)
                    {
                        scannedCodes?.Clear();
                        isFirstScanning = true;
                        ScannerInfoList.FirstOrDefault()?.ClearList();
                        this.IsAcceptEnable = false;
                        this.PalletsNumber = 0;
                        if (UndefinedKeysMode)
                        {
                            ScannerInfoList.FirstOrDefault().IsDataComplete = false;
                        }
                    }
                    else
                    {
                        RunOnMainThread(() =>
                        {
                            foreach (var item in elementToDelete.ScannerInfoDetails)
                            {
                                if (item.Value != null)
                                {
                                    // Takes the first code containing the value. For example, with
                                    // codes "ABC123" and "XYZ", a detail value "123" removes
                                    // "ABC123". With no match, Remove(null) just returns false.
                                    string firstFound = scannedCodes.Where(code => code.Contains(item.Value)).FirstOrDefault();
                                    scannedCodes.Remove(firstFound);
                                }
                            }
                            if (this.PalletsNumber > 0 && elementToDelete.IsDataComplete)
                            {
                                this.PalletsNumber--;
                            }

                            ScannerInfoList.Remove(elementToDelete);
                        });
                    }

                    // Raised outside the main-thread block, so it can fire before the queued
                    // removal has run.
                    RaisePropertyChanged(() => ScannerInfoList);
                }
                catch (Exception)
                {
                }
            }, null);
        }

        /// <summary>
        /// Same as RemoveScannedInfoByElement but without asking, without resetting
        /// isFirstScanning, and decrementing the pallet count for complete and incomplete labels
        /// alike.
        /// </summary>
        private void RemoveScannedInfoByReference(ScannerInfo elementToDelete)
        {
            try
            {
                if (ScannerInfoList.Count == 1)
                {
                    scannedCodes?.Clear();
                    ScannerInfoList.FirstOrDefault()?.ClearList();
                    this.IsAcceptEnable = false;
                    this.PalletsNumber = 0;
                    if (UndefinedKeysMode)
                    {
                        ScannerInfoList.FirstOrDefault().IsDataComplete = false;
                    }
                }
                else
                {
                    RunOnMainThread(() =>
                    {
                        foreach (var item in elementToDelete.ScannerInfoDetails)
                        {
                            if (item.Value != null)
                            {
                                string firstFound = scannedCodes.Where(code => code.Contains(item.Value)).FirstOrDefault();
                                scannedCodes.Remove(firstFound);
                            }
                        }
                        if (this.PalletsNumber > 0)
                        {
                            this.PalletsNumber--;
                        }

                        ScannerInfoList.Remove(elementToDelete);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Entry point for scans. It drops input while the mismatch alert or the next-label delay
        /// is active, and can run a buffer pre-check. Then it handles each result: GS1 results are
        /// split into AIs and checked for duplicate triggers. Plain barcodes are classified as
        /// GTIN, SSCC or Barcode and must follow the trigger rules. Both go through the despatch
        /// advice check before reaching the first label.
        /// </summary>
        private void AddBarcode(List<PremiumScannerResult> premiumScannerResultList, bool isBuffer = false)
        {
            if (IsWarningNotification || nextLabelScanDelayLocked)
            {
                return;
            }
            if (isBufferScannerConfig && IsContinuousScanningEnabled && State.ScannerTriggerType == ScannerType.SSCCScanner)
            {
                // Groups results by the first AI of each one. A key seen in more than one result
                // removes all results with that key. For example, first AIs 00, 00 and 01 keep
                // only the 01 result.
                List<IGrouping<string, PremiumScannerResult>> distintScannerResults = premiumScannerResultList.GroupBy(x => x.Data.FirstOrDefault().Key).ToList();
                if (distintScannerResults != null && distintScannerResults.Any())
                {
                    List<string> duplicatedKeys = distintScannerResults.Where(x => x.Count() > 1).Select(x => x.Key).ToList();
                    if (duplicatedKeys != null && duplicatedKeys.Any())
                    {
                        foreach (var duplicatedKey in duplicatedKeys)
                        {
                            premiumScannerResultList.RemoveAll(x => x.Data.FirstOrDefault().Key == duplicatedKey);
                        }
                    }
                }

                // When the first label already has a trigger value but is still incomplete, the
                // batch must contain an AI 00 value equal to it after ClearLeadingZeros. Otherwise
                // the mismatch alert opens, or the batch is dropped when no AI 00 is present.
                var triggerScannerInfoDetail = this?.ScannerInfoList?.FirstOrDefault()?.ScannerInfoDetails?.FirstOrDefault(x => x.Key == ScannerType.SSCCScanner.ToString() && !string.IsNullOrEmpty(x.Value));
                if (triggerScannerInfoDetail != null && !this.ScannerInfoList.FirstOrDefault().IsDataComplete)
                {
                    PremiumScannerResult scannerResult =
                        premiumScannerResultList.FirstOrDefault(x => x.Data.Any(y => y.Key == "00" && !string.IsNullOrEmpty(y.Value)));

                    if (scannerResult != null)
                    {
                        KeyValuePair<string, string> firstElementInPremiumScannerResult = scannerResult.Data.FirstOrDefault(x => x.Key == "00" && !string.IsNullOrEmpty(x.Value));
                        if (triggerScannerInfoDetail.Value.ClearLeadingZeros() != firstElementInPremiumScannerResult.Value.ClearLeadingZeros())
                        {
                            System.Console.WriteLine("Incorrect trigger SSCC: " + triggerScannerInfoDetail.Value + " != " + firstElementInPremiumScannerResult.Value);
                            newScannedLabelTimer.Stop();
                            // Continue keeps the current label as it is. Remove saves the first
                            // label's SSCC, removes or clears that label, and adds only the SSCC
                            // to whatever label is then first.
                            Notificator.ShowAlert(Translate.GetText("LabelsMismatchWarning"), Translate.GetText("Continue"), Translate.GetText("Remove"),
                                () =>
                                {
                                    IsWarningNotification = false;
                                }, () =>
                                {
                                    scannerResultBuffor.Clear();
                                    var firstScannerSSCC = this.ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault(x => x.Key == "SSCC").Value;
                                    RemoveScannedInfoByReference(ScannerInfoList.FirstOrDefault());
                                    var detailToAdd = new List<ScannerInfoDetail>();
                                    detailToAdd.Add(new ScannerInfoDetail(Constants.AINamesToAIs["SSCC"], "SSCC", firstScannerSSCC, false));
                                    ScannerInfoList.FirstOrDefault().AddScannerDetails(detailToAdd, CheckAcceptEnable);
                                    IsWarningNotification = false;
                                });
                            // Set after the alert call, so every scan arriving until the user
                            // answers is ignored by the first check of this method.
                            IsWarningNotification = true;
                            return;
                        }
                    }
                    else
                    {
                        Console.WriteLine("Missing buffer trigger SSCC: " + triggerScannerInfoDetail.Value);
                        return;
                    }
                }
            }

            foreach (PremiumScannerResult barcode in premiumScannerResultList)
            {
                if (barcode.IsGS1)
                {
                    List<string> triggerAI;
                    // In SSCC mode the trigger is AI 00; otherwise AIs 02 and 01 both count as the
                    // trigger.
                    if (State.ScannerTriggerType != ScannerType.SSCCScanner)
                    {
                        triggerAI = new List<string>() { "02", "01" };
                    }
                    else
                    {
                        triggerAI = new List<string>() { "00" };
                    }

                    var isScannedTriggerValueDuplicated = false;
                    var scannedTrigger = barcode.Data.Any(x => triggerAI.Contains(x.Key)) ? barcode.Data.FirstOrDefault(x => triggerAI.Contains(x.Key)).Value : null;

                    // A trigger counts as a duplicate when any label already has a detail keyed by
                    // the trigger type name with exactly the same text. No leading-zero
                    // normalisation is applied here.
                    if (scannedTrigger != null && ScannerInfoList != null && ScannerInfoList.Any(x => x.ScannerInfoDetails.Any(y => y.Key == State.ScannerTriggerType.ToString() && scannedTrigger == y.Value)))
                    {
                        isScannedTriggerValueDuplicated = true;
                    }

                    if (!isScannedTriggerValueDuplicated)
                    {
                        var scannerInfoDetails = new List<ScannerInfoDetail>();
                        foreach (var item in barcode.Data)
                        {
                            try
                            {
                                if (Constants.AIsToAIsNames.ContainsKey(item.Key))
                                {
                                    // When the first label already has an advice or order line
                                    // attached, no AI counts as already filled, so every known AI
                                    // in the scan is taken. Otherwise a filled AI is still taken
                                    // if it is a trigger AI, the call is a buffer call, or the
                                    // existing detail is not GS1.
                                    var hasUnitsContainedFromDespatchAdvice = ScannerInfoList.FirstOrDefault().DespatchAdvice != null || ScannerInfoList.FirstOrDefault().PurchaseOrder != null;
                                    var isAIAlreadyFilled = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault(x => x.Id == item.Key && !string.IsNullOrEmpty(x.Value) && !hasUnitsContainedFromDespatchAdvice);
                                    var isTriggerAi = triggerAI.Contains(item.Key);
                                    if (isAIAlreadyFilled == null || isTriggerAi || isBuffer || !isAIAlreadyFilled.IsGS1)
                                    {
                                        scannerInfoDetails.Add(new ScannerInfoDetail(item.Key, Constants.AIsToAIsNames[item.Key], item.Value, false, null, null, null, null, null, true));
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                        ScannerInfo currentScannerInfoDespatchAdvice = ScannerInfoList.FirstOrDefault();
                        // Completeness is checked before the new details are added.
                        // AddScannerDetails receives it to decide whether these details start a
                        // new label.
                        var addNewLabel = false;
                        if(currentScannerInfoDespatchAdvice.IsDataComplete)
                        {
                            addNewLabel = true;
                        }

                        ScannerInfo currentScannerInfo = ScannerInfoList.FirstOrDefault();

                        // Check SSCC
                        if(!CheckIfDespatchAdviceReceived(currentScannerInfo, scannerInfoDetails))
                        {
                            return;
                        }

                        // Details and derived units are added on the main thread, because
                        // ScannerInfoList is bound to the view.
                        RunOnMainThread(() =>
                        {
                            currentScannerInfo.AddScannerDetails(scannerInfoDetails, CheckAcceptEnable, addNewLabel);

                            SetScannedNoOfUnitsContained(currentScannerInfo);
                        });
                    }
                    else
                    {
                        if (IsContinuousScanningEnabled && ScannerInfoList != null && ScannerInfoList.Count > 1)
                        {

                            // The first label is skipped, so a repeat of the trigger of the label
                            // being filled falls through. Only its missing non-trigger AIs are
                            // then added below. A match on any older complete label goes through
                            // the triggerAlreadyScannerBuffer debounce and returns.
                            ScannerInfo scannerInfoAlreadyScanned = ScannerInfoList.Skip(1).ToList().FirstOrDefault(x => x.IsDataComplete && x.ScannerInfoDetails.Any(y => y.Key == State.ScannerTriggerType.ToString() && scannedTrigger == y.Value));

                            if (scannerInfoAlreadyScanned != null)
                            {
                                ScannerInfoDetail alreadyScannedTrigger = scannerInfoAlreadyScanned.ScannerInfoDetails.FirstOrDefault(x => x.Key == State.ScannerTriggerType.ToString() && scannedTrigger == x.Value);
                                if (alreadyScannedTrigger != null)
                                {
                                    string message = alreadyScannedTrigger.Key + ": " + alreadyScannedTrigger.Value;
                                    if (this.triggerAlreadyScannerBuffer != null && triggerAlreadyScannerBuffer.Item1 == message)
                                    {
                                        DateTime bufferTime = triggerAlreadyScannerBuffer.Item2;
                                        bufferTime = bufferTime.Add(new TimeSpan(0, 0, triggerAlreadyScannerBufferDelay));
                                        if (bufferTime.Ticks < DateTime.Now.Ticks)
                                        {
                                            Notificator.ShowAlert(string.Format(Translate.GetText("TriggerAlreadyScannedText"), message));
                                            this.triggerAlreadyScannerBuffer = null;
                                            return;
                                        }
                                    }
                                    if (this.triggerAlreadyScannerBuffer == null || triggerAlreadyScannerBuffer.Item1 != message)
                                    {
                                        triggerAlreadyScannerBuffer = new Tuple<string, DateTime>(message, DateTime.Now);
                                    }
                                    return;
                                }
                            }
                            else if (this.triggerAlreadyScannerBuffer != null)
                            {
                                this.triggerAlreadyScannerBuffer = null;
                            }
                        }

                        var scannerInfoDetails = new List<ScannerInfoDetail>();
                        foreach (var item in barcode.Data)
                        {
                            try
                            {
                                if (Constants.AIsToAIsNames.ContainsKey(item.Key))
                                {
                                    var hasUnitsContainedFromDespatchAdvice = ScannerInfoList.FirstOrDefault().DespatchAdvice != null || ScannerInfoList.FirstOrDefault().PurchaseOrder != null;
                                    var isAIAlreadyFilled = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.FirstOrDefault(x => x.Id == item.Key && !string.IsNullOrEmpty(x.Value) && !hasUnitsContainedFromDespatchAdvice);

                                    var isTriggerAi = triggerAI.ToList().Contains(item.Key);
                                    // On a repeated trigger, only AIs the first label doesn't have
                                    // yet are taken, and trigger AIs never are.
                                    if (isAIAlreadyFilled == null && !isTriggerAi)
                                    {
                                        scannerInfoDetails.Add(new ScannerInfoDetail(item.Key, Constants.AIsToAIsNames[item.Key], item.Value, false, null, null, null, null, null, true));
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }

                        ScannerInfo currentScannerInfo = ScannerInfoList.FirstOrDefault();

                        if (!CheckIfDespatchAdviceReceived(currentScannerInfo, scannerInfoDetails))
                        {
                            return;
                        }

                        RunOnMainThread(() =>
                        {
                            currentScannerInfo.AddScannerDetails(scannerInfoDetails, CheckAcceptEnable);

                            SetScannedNoOfUnitsContained(currentScannerInfo);
                        });
                    }
                }
                else
                {
                    if (!UndefinedKeysMode)
                    {
                        // Tells whether the first label already holds a trigger value. This
                        // decides below whether a plain barcode is dropped as out of order.
                        var isTriggerScanned = ScannerInfoList.FirstOrDefault().ScannerInfoDetails.Any(x => x.Key == State.ScannerTriggerType.ToString() && !string.IsNullOrEmpty(x.Value));

                        if (ScannerInfoList != null && ScannerInfoList.Any() && IsContinuousScanningEnabled)
                        {
                            // Only for templates with a required SSCC or GTIN, and only for a
                            // barcode that looks like the current trigger type. A match on a
                            // complete label returns: at index 1 or later it goes through the
                            // debounce, at index 0 silently.
                            if (keys.Any(x => (x.Key == "SSCC" || x.Key == "GTIN") && x.IsRequired))
                            {
                                if ((State.ScannerTriggerType == ScannerType.GTINScanner && barcode.Data.Any(x => BarcodeParser.IsGTIN(x.Value))) || (State.ScannerTriggerType == ScannerType.SSCCScanner && barcode.Data.Any(x => BarcodeParser.IsSSCC(x.Value))))
                                {
                                    ScannerInfo scannerInfoTriggerValidate = this?.ScannerInfoList?.FirstOrDefault(x => x.IsDataComplete && x.ScannerInfoDetails.Any(y => y.Key == State.ScannerTriggerType.ToString() && barcode.Data.Any(z => z.Value.ClearLeadingZeros() == y.Value.ClearLeadingZeros())));

                                    if (scannerInfoTriggerValidate != null)
                                    {
                                        var scannedTriggerIndex = this?.ScannerInfoList.IndexOf(scannerInfoTriggerValidate);
                                        ScannerInfoDetail alreadyScannedTrigger = scannerInfoTriggerValidate?.ScannerInfoDetails.FirstOrDefault(x => x.Key == State.ScannerTriggerType.ToString() && barcode.Data.Any(y => y.Value.ClearLeadingZeros() == x.Value.ClearLeadingZeros()));
                                        if (alreadyScannedTrigger != null)
                                        {
                                            if (scannedTriggerIndex >= 1)
                                            {
                                                string message = alreadyScannedTrigger.Key + ": " + alreadyScannedTrigger.Value;
                                                if (this.triggerAlreadyScannerBuffer != null && triggerAlreadyScannerBuffer.Item1 == message)
                                                {
                                                    DateTime bufferTime = triggerAlreadyScannerBuffer.Item2;
                                                    bufferTime = bufferTime.Add(new TimeSpan(0, 0, triggerAlreadyScannerBufferDelay));
                                                    if (bufferTime.Ticks < DateTime.Now.Ticks)
                                                    {
                                                        Notificator.ShowAlert(string.Format(Translate.GetText("TriggerAlreadyScannedText"), message));
                                                        this.triggerAlreadyScannerBuffer = null;
                                                        return;
                                                    }
                                                }
                                                if (this.triggerAlreadyScannerBuffer == null || triggerAlreadyScannerBuffer.Item1 != message)
                                                {
                                                    triggerAlreadyScannerBuffer = new Tuple<string, DateTime>(message, DateTime.Now);
                                                }
                                            }
                                            else if (this.triggerAlreadyScannerBuffer != null)
                                            {
                                                this.triggerAlreadyScannerBuffer = null;
                                            }
                                            return;
                                        }
                                        else if (this.triggerAlreadyScannerBuffer != null)
                                        {
                                            this.triggerAlreadyScannerBuffer = null;
                                        }
                                    }
                                }
                            }
                        }
                        // Before the trigger is scanned, a template requiring SSCC or GTIN drops
                        // barcodes that don't look like the trigger, so the trigger must come
                        // first.
                        if (!isTriggerScanned)
                        {
                            if (keys.Any(x => (x.Key == "SSCC" || x.Key == "GTIN") && x.IsRequired) && ((State.ScannerTriggerType == ScannerType.GTINScanner && !barcode.Data.Any(x => BarcodeParser.IsGTIN(x.Value))) || (State.ScannerTriggerType == ScannerType.SSCCScanner && !barcode.Data.Any(x => BarcodeParser.IsSSCC(x.Value)))))
                            {
                                return;
                            }
                        }
                        else
                        {
                            // After the trigger, while the first label is incomplete, another
                            // barcode of the same kind is dropped. This stops a second pallet
                            // label from overwriting the current one.
                            ScannerInfoDetail firstElementGTINSSCC = this?.ScannerInfoList?.FirstOrDefault()?.ScannerInfoDetails?.FirstOrDefault(x => x.Key == State.ScannerTriggerType.ToString() && !string.IsNullOrEmpty(x.Value));
                            if (firstElementGTINSSCC != null && !ScannerInfoList.FirstOrDefault().IsDataComplete)
                            {
                                bool isScannedGTIN = barcode.Data.Any(x => BarcodeParser.IsGTIN(x.Value));
                                bool isScannedSSCC = barcode.Data.Any(x => BarcodeParser.IsSSCC(x.Value));
                                if ((firstElementGTINSSCC.Key == "GTIN" && isScannedGTIN) || (firstElementGTINSSCC.Key == "SSCC" && isScannedSSCC))
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // Only the first data value of each plain barcode is recorded, and only after
                    // all the checks above let it through.
                    scannedCodes.Add(barcode.Data.FirstOrDefault().Value);

                    var scannerInfoDetails = new List<ScannerInfoDetail>();
                    foreach (var item in barcode.Data)
                    {
                        // GTIN-looking values get AI "02", and SSCC-looking values get AI "00"
                        // with the AI prefix removed. Anything else becomes a "Barcode" detail
                        // with no Id, which OnAccept leaves out of the GS1 details.
                        if (BarcodeParser.IsGTIN(item.Value))
                        {
                            scannerInfoDetails.Add(new ScannerInfoDetail("02", "GTIN", item.Value, false));
                        }
                        else if (BarcodeParser.IsSSCC(item.Value))
                        {
                            scannerInfoDetails.Add(new ScannerInfoDetail("00", "SSCC", BarcodeParser.WithoutSSCCAI(item.Value), false));
                        }
                        else
                        {
                            scannerInfoDetails.Add(new ScannerInfoDetail(null, "Barcode", item.Value, false));
                        }
                    }

                    ScannerInfo currentScannerInfo = ScannerInfoList.FirstOrDefault();
                    var addNewLabel = false;
                    if (currentScannerInfo.IsDataComplete)
                    {
                        addNewLabel = true;
                    }

                    // Check SSCC
                    if (!CheckIfDespatchAdviceReceived(currentScannerInfo, scannerInfoDetails))
                    {
                        return;
                    }

                    RunOnMainThread(() =>
                    {
                        currentScannerInfo.AddScannerDetails(scannerInfoDetails, CheckAcceptEnable, addNewLabel);

                        SetScannedNoOfUnitsContained(currentScannerInfo);
                    });
                }

                // Raised once per processed result, after its details are queued for the main
                // thread.
                RaisePropertyChanged(() => ScannerInfoList);
            }
            // Reached only when no result returned early, so a rejected first scan leaves the edit
            // timer unstarted.
            if (isFirstScanning)
            {
                isFirstScanning = false;
                newScannedLabelTimer.Start();
            }
        }

        /// <summary>
        /// Callback passed to AddScannerDetails. In single scan mode it enables accept the first
        /// time the first label holds any detail, and in UndefinedKeysMode also marks that label
        /// complete. Continuous scanning leaves accept to the message handlers.
        /// </summary>
        private void CheckAcceptEnable()
        {
            if (!IsContinuousScanningEnabled && !IsAcceptEnable && ScannerInfoList?.FirstOrDefault()?.ScannerInfoDetails?.Any() == true)
            {
                IsAcceptEnable = true;

                if (UndefinedKeysMode)
                {
                    ScannerInfoList.FirstOrDefault().IsDataComplete = true;
                }
            }
        }

        /// <summary>
        /// Builds a label from a fresh clone of the template keys, inserts it at index 0 and adds
        /// the given details without the accept callback. It then restarts the edit timer and fills
        /// the unit count. Outside continuous scanning it does nothing and returns null.
        /// </summary>
        private ScannerInfo AddNewLabel(List<ScannerInfoDetail> details)
        {
            if (IsContinuousScanningEnabled)
            {
                scannerResultBuffor.Clear();
                List<ScannerInfoDetail> newLabelDetails = keys.Clone();

                for (int i = 0; i < keys.Count; i++)
                {
                    newLabelDetails[i].Item = keys[i].Item;
                }

                var newScannerInfo = new ScannerInfo(this, Translate, newLabelDetails, newLabelIsChecked, IsNewLabelEnabled);
                scannerInfoList.Insert(0, newScannerInfo);
                newScannerInfo.AddScannerDetails(details);

                newScannedLabelTimer.Start();

                SetScannedNoOfUnitsContained(newScannerInfo);
                RaisePropertyChanged(() => ScannerInfoList);

                return newScannerInfo;
            }
            return null;
        }

        /// <summary>
        /// A sender that is not a ScannerInfo stores null as the label to edit. The best before
        /// date subscription is dropped before opening the edit screen, and OnResume renews it on
        /// return.
        /// </summary>
        private void OnEditLabel(object sender)
        {
            try
            {
                State.ScannerInfoToEdit = (sender as ScannerInfo);
                State.IgnoredScannerInfo = ignoredKeys;
            }
            catch (Exception)
            {
            }

            if (PremiumScannerViewModel.bestBeforeDateExpiredMessageToken != null && Messenger.HasSubscriptionsFor<BestBeforeDateExpiredMessage>())
            {
                Messenger.Unsubscribe<BestBeforeDateExpiredMessage>(PremiumScannerViewModel.bestBeforeDateExpiredMessageToken);
            }
            base.ShowViewModel<PremiumScannerEditViewModel>();
        }

        /// <summary>
        /// Returns true when no order number is fixed. If the first label has an SSCC and open
        /// advices exist, the result depends only on whether that SSCC is among them. Otherwise the
        /// GTIN under AI 01 or 02 must be valid for the order in the repository or appear among
        /// State.TradeItemsAutoComplete. No GTIN gives false.
        /// </summary>
        private bool OnCheckIfGtinOrSsccIsValid()
        {
            if (purchaseOrderCategory == null)
            {
                return true;
            }
            ScannerInfo scannerInfo = ScannerInfoList.FirstOrDefault();
            var isValid = false;
            {
                string ssccValue = scannerInfo.ScannerInfoDetails.FirstOrDefault(x => x.Key == "SSCC")?.Value;
                if (ssccValue != null && despatchAdvicesToAccept != null && despatchAdvicesToAccept.Any())
                {
                    if (despatchAdvicesToAccept.Any(x => x.SSCC.ClearLeadingZeros() == ssccValue.ClearLeadingZeros()))
                    {
                        return true;
                    }
                    return false;
                }
                string gtinValue = scannerInfo.ScannerInfoDetails.Where(item => item.Id == "01" || item.Id == "02").FirstOrDefault()?.Value;
                if (gtinValue != null && purchaseOrderRepository != null)
                {
                    // Convert.ToInt64 removes leading zeros before the repository call. For
                    // example, "00012345" is sent as "12345", and autocomplete GTINs are compared
                    // as numbers the same way.
                    if (purchaseOrderRepository.IsValidPurchaseOrderWithGtin(purchaseOrderCategory, System.Convert.ToInt64(gtinValue).ToString()) || (State.TradeItemsAutoComplete != null && State.TradeItemsAutoComplete.Any(x => System.Convert.ToInt64(x.GTIN) == System.Convert.ToInt64(gtinValue))))
                    {
                        isValid = true;
                        return isValid;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Labels that are complete and not yet sent; this is the value PalletsNumber is reset to
        /// after syncs and sends.
        /// </summary>
        private int CountCompletedLabels()
        {
            return this.ScannerInfoList.Count(x => x.IsDataComplete && !x.IsSent);
        }

        /// <summary>
        /// Given to the initial label so that it can ask for a list refresh.
        /// </summary>
        private void OnUpdateView()
        {
            RaisePropertyChanged(() => ScannerInfoList);
        }

        /// <summary>
        /// Removes the first scanned code containing the detail's value. When none matches,
        /// Remove(null) returns false and the list is unchanged.
        /// </summary>
        private void RemoveScannedCode(ScannerInfoDetail detailItem)
        {
            var firstFound = scannedCodes.Where(code => code.Contains(detailItem.Value)).FirstOrDefault();
            scannedCodes.Remove(firstFound);
        }
    }
}
