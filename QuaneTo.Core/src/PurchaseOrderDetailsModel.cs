/*
 * Wraps one purchase order line as a bindable list row: it derives receipt progress,
 * done/error/closed state, up to seven title/value display lines and which action buttons appear.
 * The constructor first settles the line's done status from the parent's count type, then enables
 * buttons from that closed state and the passed configuration flags, then fills the display lines.
 * Display lines come either from a configured data-line set, with translated titles, or from a
 * fixed six-line layout. Commands publish messenger messages that carry this row, and both Update
 * overloads re-derive values after the underlying order changes and raise change notifications.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class PurchaseOrderDetailsModel : BaseMvxNotifyPropertyChanged, IPurchaseOrder
    {
        #region Properties

        /// <summary>
        /// Kept so UpdateLinesValues can re-read values with the same line set later; null, or an
        /// empty DataLines, selects the fixed six-line layout.
        /// </summary>
        private PODataLines dataLinesConfig;

        /// <summary>
        /// Only the issue-creation and select flags are stored, because the closed-state reset in
        /// Update restores these two while confirm and goods receipt are forced to false.
        /// </summary>
        private bool hasIssueCreationConfig;

        private bool hasSelectConfig;

        private PurchaseOrder item;
        public PurchaseOrder Item { get => item; set => SetProperty(ref item, value); }

        /// <summary>
        /// Must be non-null: the constructor and IsDone read its CountType, and LoadNextPageCommand
        /// writes its HasNextPage.
        /// </summary>
        public PurchaseOrderModel Parent { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Holds the number of configured data lines, or 6 for the fixed layout; it drives the
        /// visibility flags below and which line fields get filled.
        /// </summary>
        public int DataLinesCount { get; set; }

        /// <summary>
        /// Rows step in at counts above 1, 3 and 5. For example, 3 configured lines show only the
        /// second row, while the fixed layout's 6 makes all three flags true.
        /// </summary>
        public bool IsSecondLineVisible
        {
            get
            {
                if (DataLinesCount > 1)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsThirdLineVisible
        {
            get
            {
                if (DataLinesCount > 3)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsFourthLineVisible
        {
            get
            {
                if (DataLinesCount > 5)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Formatted as received over ordered, e.g. "3/10"; a null quantity on the order shows as
        /// 0.
        /// </summary>
        public string QTYReceivedText => $"{QTYReceived}/{QTYOrderd}";
        public int QTYOrderd => Item.QTYOrderd.HasValue ? Item.QTYOrderd.Value : 0;

        public int QTYReceived => Item.QTYReceived.HasValue ? Item.QTYReceived.Value : 0;

        /// <summary>
        /// True when nothing is ordered, since 0 received is at least 0 ordered; IsDone guards this
        /// case by first requiring some activity.
        /// </summary>
        public bool IsQTYReceivedDone => QTYReceived >= QTYOrderd;

        private bool isNoOfPalletsHidden;
        public bool IsNoOfPalletsHidden
        {
            get => isNoOfPalletsHidden;
            set => SetProperty(ref isNoOfPalletsHidden, value);
        }

        private string firstLineTitle;
        public string FirstLineTitle
        {
            get => firstLineTitle;
            set => SetProperty(ref firstLineTitle, value);
        }

        private string firstLineValue;
        public string FirstLineValue
        {
            get => firstLineValue;
            set => SetProperty(ref firstLineValue, value);
        }

        private string secondLineTitle;
        public string SecondLineTitle
        {
            get => secondLineTitle;
            set => SetProperty(ref secondLineTitle, value);
        }

        private string secondLineValue;
        public string SecondLineValue
        {
            get => secondLineValue;
            set => SetProperty(ref secondLineValue, value);
        }

        private string thirdLineTitle;
        public string ThirdLineTitle
        {
            get => thirdLineTitle;
            set => SetProperty(ref thirdLineTitle, value);
        }

        private string thirdLineValue;
        public string ThirdLineValue
        {
            get => thirdLineValue;
            set => SetProperty(ref thirdLineValue, value);
        }

        private string fourthLineTitle;
        public string FourthLineTitle
        {
            get => fourthLineTitle;
            set => SetProperty(ref fourthLineTitle, value);
        }

        private string fourthLineValue;
        public string FourthLineValue
        {
            get => fourthLineValue;
            set => SetProperty(ref fourthLineValue, value);
        }

        private string fifthLineTitle;
        public string FifthLineTitle
        {
            get => fifthLineTitle;
            set => SetProperty(ref fifthLineTitle, value);
        }

        private string fifthLineValue;
        public string FifthLineValue
        {
            get => fifthLineValue;
            set => SetProperty(ref fifthLineValue, value);
        }

        private string sixthLineTitle;
        public string SixthLineTitle
        {
            get => sixthLineTitle;
            set => SetProperty(ref sixthLineTitle, value);
        }

        private string sixthLineValue;
        public string SixthLineValue
        {
            get => sixthLineValue;
            set => SetProperty(ref sixthLineValue, value);
        }

        private string seventhLineTitle;
        public string SeventhLineTitle
        {
            get => seventhLineTitle;
            set => SetProperty(ref seventhLineTitle, value);
        }

        private string seventhLineValue;
        public string SeventhLineValue
        {
            get => seventhLineValue;
            set => SetProperty(ref seventhLineValue, value);
        }

        private bool isLast;
        public bool IsLast
        {
            get => isLast;
            set => SetProperty(ref isLast, value);
        }

        /// <summary>
        /// Recomputed on each read from the five enable flags; the setters of those flags do not
        /// raise change notices for this or ActionButtonsCount, which Update raises explicitly.
        /// </summary>
        public bool IsActionButtonsAvailable
        {
            get => ActionButtonsCount > 0;
        }

        public int ActionButtonsCount
        {
            get
            {
                int count = 0;
                if (IsConfirmActionEnabled)
                {
                    count++;
                }

                if (IsIssueCreationActionEnabled)
                {
                    count++;
                }

                if (IsSelectActionEnabled)
                {
                    count++;
                }

                if (IsFilterOutActionEnabled)
                {
                    count++;
                }

                if (IsGoodsReceiptActionEnabled)
                {
                    count++;
                }

                return count;
            }
        }


        private bool isFilterOutActionEnabled;
        public bool IsFilterOutActionEnabled { get => isFilterOutActionEnabled; set => SetProperty(ref isFilterOutActionEnabled, value); }

        private bool isConfirmActionEnabled;
        public bool IsConfirmActionEnabled { get => isConfirmActionEnabled; set => SetProperty(ref isConfirmActionEnabled, value); }

        private bool isIssueCreationActionEnabled;
        public bool IsIssueCreationActionEnabled { get => isIssueCreationActionEnabled; set => SetProperty(ref isIssueCreationActionEnabled, value); }

        private bool isSelectActionEnabled;

        public bool IsSelectActionEnabled { get => isSelectActionEnabled; set => SetProperty(ref isSelectActionEnabled, value); }

        private bool isGoodsReceiptActionEnabled;

        public bool IsGoodsReceiptActionEnabled { get => isGoodsReceiptActionEnabled; set => SetProperty(ref isGoodsReceiptActionEnabled, value); }

        /// <summary>
        /// Any non-null DoneStatus counts as closed, false as well as true, and so does a cancelled
        /// order.
        /// </summary>
        public bool IsClosed => DoneStatus != null || IsCancelled;

        public bool IsCancelled => Item.OrderStatesEnum == OrderStatusEnum.Cancelled;

        public bool? DoneStatus
        {
            get
            {
                // An explicit Item.DoneStatus wins. Otherwise Completed maps to true, Done maps to
                // false and any other state maps to null, which leaves the line open.
                return Item == null ? null : Item.DoneStatus ?? (Item.OrderStatesEnum == OrderStatusEnum.Completed ? true : Item.OrderStatesEnum == OrderStatusEnum.Done ? false : (bool?)null);
            }

            set
            {
                // Setting null clears the flag but leaves OrderStatesEnum as it was, so the getter
                // may still derive true or false from the existing state.
                Item.DoneStatus = value;

                if(Item.DoneStatus.HasValue)
                {
                    Item.OrderStatesEnum = (Item.DoneStatus.Value ? OrderStatusEnum.Completed : OrderStatusEnum.Done);
                }

                // IsClosed and IsCancelled are computed from this value, so they are notified
                // together with it.
                RaisePropertyChanged(() => DoneStatus);
                RaisePropertyChanged(() => IsClosed);
                RaisePropertyChanged(() => IsCancelled);
            }
        }

        /// <summary>
        /// Null quantities compare as not greater than zero, so an order with neither received
        /// quantity nor done pallets, or no Item at all, counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if(Item != null)
                {
                    if (Item.QTYReceived > 0 || Item.NoOfDonePalletsCount > 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// A three-way result: true when done, false on error, null otherwise. Done is checked
        /// first, so a line that is both done and in error reports true.
        /// </summary>
        public bool? IsScannedValid
        {
            get
            {
                if (Item != null)
                {
                    if (IsDone)
                    {
                        return true;
                    }


                    if (IsError)
                    {
                        return false;
                    }

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Requires some activity first: an expected pallet count above zero or a received
        /// quantity. After that, pallet counting defers to Item.IsPalletsDone, and every other
        /// count type compares quantities. For example, 10 ordered and 10 received gives true,
        /// while 0 received with 0 pallets gives false.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (Item != null)
                {
                    if (Item.NoOfPalletsCount > 0 || QTYReceived > 0)
                    {
                        if (Parent.CountType == PODataCountType.Pallets)
                        {
                            return Item.IsPalletsDone;
                        }

                        return IsQTYReceivedDone;
                    }
                }

                return false;
            }
        }

        public bool IsError
        {
            get
            {
                if (Item != null)
                {
                    // Zero expected pallets is always an error. Otherwise, 4 expected with 5 done
                    // gives true and 4 with 4 gives false.
                    if(Item.NoOfPalletsCount == 0)
                    {
                        return true;
                    }
                    return Item.NoOfDonePalletsCount > Item.NoOfPalletsCount;
                }
                return false;
            }
        }


        /// <summary>
        /// Static, so a single instance is resolved from the Mvx container on first use and shared
        /// by every row.
        /// </summary>
        static ITranslatePlugin translate;
        public ITranslatePlugin Translate => translate ?? (translate = Mvx.Resolve<ITranslatePlugin>());


        /// <summary>
        /// Shared across all rows in the same lazy way as translate.
        /// </summary>
        static IMvxMessenger messenger;
        public IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        /// <summary>
        /// Each command is created once per row on first access. Its message carries this instance
        /// so subscribers can tell which line was acted on.
        /// </summary>
        MvxCommand filterOutCommand;
        public MvxCommand FilterOutCommand =>
            filterOutCommand ?? (filterOutCommand = new MvxCommand(() => Messenger.Publish(new FilterOutPurchaseOrderMessage(this))));


        MvxCommand createIssueCommand;
        public MvxCommand CreateIssueCommand =>
            createIssueCommand ?? (createIssueCommand = new MvxCommand(() => Messenger.Publish(new IssueCreationMessage(this))));

        MvxCommand confirmCommand;
        public MvxCommand ConfirmCommand =>
            confirmCommand ?? (confirmCommand = new MvxCommand(() => Messenger.Publish(new ConfirmOrderLineMessage(this))));

        MvxCommand goodsReceiptCommand;
        public MvxCommand GoodsReceiptCommand =>
            goodsReceiptCommand ?? (goodsReceiptCommand = new MvxCommand(() => Messenger.Publish(new GoodsReceiptCreationMessage(this))));

        MvxCommand selectCommand;
        public MvxCommand SelectCommand =>
            selectCommand ?? (selectCommand = new MvxCommand(() => Messenger.Publish(new SelectOrderMessage(this))));

        MvxCommand loadNextPageCommand;
        public MvxCommand LoadNextPageCommand =>
            loadNextPageCommand ?? (loadNextPageCommand = new MvxCommand(() =>
            {
                // The parent's flag is cleared before publishing, so it reads false until some
                // other code sets it again.
                Parent.HasNextPage = false;
                Messenger.Publish(new LoadNextPurchasOrdersPageMessage(this));
            }));

        #endregion

        /// <summary>
        /// Every configuration argument defaults to false or null, which leaves that action off and
        /// selects the fixed line layout.
        /// </summary>
        public PurchaseOrderDetailsModel(PurchaseOrderModel purchaseOrderModel, PurchaseOrder purchaseOrder, bool hasIssueCreationConfig = false, bool hasConfirmConfig = false, bool hasSelectConfig = false, PODataLines dataLinesConfig = null, bool hasFilterOutConfigs = false, bool hasGoodsReceiptActionEnabled = false)
        {
            Item = purchaseOrder;
            Parent = purchaseOrderModel;
            this.dataLinesConfig = dataLinesConfig;
            this.hasIssueCreationConfig = hasIssueCreationConfig;
            this.hasSelectConfig = hasSelectConfig;

            // Auto-completion only applies while DoneStatus is null; an existing false stays
            // false. It must run before the IsClosed check below, because it can turn an open line
            // into a closed one.
            if (Item.DoneStatus == null)
            {
                if ((Parent.CountType == PODataCountType.Pallets && Item.IsPalletsDone) || (Parent.CountType == PODataCountType.QTY && IsQTYReceivedDone))
                {
                    Item.DoneStatus = true;
                    Item.OrderStatesEnum = OrderStatusEnum.Completed;
                }
            }

            // A closed line loses confirm and goods receipt, but issue creation and select still
            // follow their configuration.
            if (IsClosed)
            {
                IsConfirmActionEnabled = false;
                IsIssueCreationActionEnabled = hasIssueCreationConfig;
                IsSelectActionEnabled = hasSelectConfig;
                IsGoodsReceiptActionEnabled = false;
            }
            else
            {
                IsConfirmActionEnabled = hasConfirmConfig;
                IsIssueCreationActionEnabled = hasIssueCreationConfig;
                IsSelectActionEnabled = hasSelectConfig;
                // Goods receipt is also withheld whenever the order already has despatch advices.
                IsGoodsReceiptActionEnabled = hasGoodsReceiptActionEnabled && !Item.HasDespatchAdvices;
            }

            // Filter-out ignores the closed state entirely.
            IsFilterOutActionEnabled = hasFilterOutConfigs;

            // The pairs returned by GetDims are taken in order, so entry i fills line i+1. GetDims
            // must yield at least min(DataLinesCount, 7) entries, or ElementAt throws. Configured
            // lines beyond the seventh are never displayed.
            if (dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                DataLinesCount = dataLinesConfig.DataLines.Count;
                var dims = purchaseOrder.GetDims(dataLinesConfig.DataLines);

                // The title looks up the key plus "Title", e.g. "GTINTitle", and falls back to the
                // raw key when the translation is null or empty. The lookup is repeated to fetch
                // the value once it is known to be non-empty.
                FirstLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(0).Key}Title")) ? dims.ElementAt(0).Key : Translate.GetText($"{dims.ElementAt(0).Key}Title");
                FirstLineValue = dims.ElementAt(0).Value;

                // The blocks run from seventh down to second, but each one is independent, so the
                // order does not change the result.
                if (DataLinesCount >= 7)
                {
                    SeventhLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(6).Key}Title")) ? dims.ElementAt(6).Key : Translate.GetText($"{dims.ElementAt(6).Key}Title");
                    SeventhLineValue = dims.ElementAt(6).Value;
                }

                if (DataLinesCount >= 6)
                {
                    SixthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(5).Key}Title")) ? dims.ElementAt(5).Key : Translate.GetText($"{dims.ElementAt(5).Key}Title");
                    SixthLineValue = dims.ElementAt(5).Value;
                }

                if (DataLinesCount >= 5)
                {
                    FifthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(4).Key}Title")) ? dims.ElementAt(4).Key : Translate.GetText($"{dims.ElementAt(4).Key}Title");
                    FifthLineValue = dims.ElementAt(4).Value;
                }

                if (DataLinesCount >= 4)
                {
                    FourthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(3).Key}Title")) ? dims.ElementAt(3).Key : Translate.GetText($"{dims.ElementAt(3).Key}Title");
                    FourthLineValue = dims.ElementAt(3).Value;
                }

                if (DataLinesCount >= 3)
                {
                    ThirdLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(2).Key}Title")) ? dims.ElementAt(2).Key : Translate.GetText($"{dims.ElementAt(2).Key}Title");
                    ThirdLineValue = dims.ElementAt(2).Value;
                }

                if (DataLinesCount >= 2)
                {
                    SecondLineTitle = string.IsNullOrEmpty(Translate.GetText($"{dims.ElementAt(1).Key}Title")) ? dims.ElementAt(1).Key : Translate.GetText($"{dims.ElementAt(1).Key}Title");
                    SecondLineValue = dims.ElementAt(1).Value;
                }

                // This is set only on the configured path; the fixed layout leaves it false.
                IsNoOfPalletsHidden = dataLinesConfig.IsNoOfPalletsHidden;
            }
            else
            {
                // The fixed layout fills six lines and never the seventh. Blank text shows "N/A".
                // Here titles get no raw-key fallback, and the GTIN title uses its key without the
                // "Title" suffix.
                DataLinesCount = 6;
                FirstLineTitle = Translate.GetText("TradeItemNameTitle");
                FirstLineValue = string.IsNullOrWhiteSpace(Item.TradeItemName) ? "N/A" : Item.TradeItemName;

                SecondLineTitle = Translate.GetText("LineNumberTitle");
                SecondLineValue = string.IsNullOrWhiteSpace(Item.LineNumber) ? "N/A" : Item.LineNumber;

                ThirdLineTitle = Translate.GetText("GTIN");
                ThirdLineValue = string.IsNullOrWhiteSpace(Item.GTIN) ? "N/A" : Item.GTIN;

                FourthLineTitle = Translate.GetText("OrderLineUnitTitle");
                FourthLineValue = string.IsNullOrWhiteSpace(Item.OrderLineUnit) ? "N/A" : Item.OrderLineUnit;

                FifthLineTitle = Translate.GetText("QTYOrderdTitle");
                FifthLineValue = Item.QTYOrderd == null ? "N/A" : Item.QTYOrderd.ToString();

                SixthLineTitle = Translate.GetText("ExternalTradeItemNoTitle");
                SixthLineValue = string.IsNullOrWhiteSpace(Item.ExternalTradeItemNo) ? "N/A" : Item.ExternalTradeItemNo;
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when the input is null or empty. Every row shares the
        /// same parent and configuration.
        /// </summary>
        public static List<PurchaseOrderDetailsModel> MapList(PurchaseOrderModel purchaseOrderModel, List<PurchaseOrder> input, bool hasIssueCreationConfig = false, bool hasConfirmConfig = false, bool hasSelectConfig = false, PODataLines detailDataLinesConfig = null, bool hasFilterOutConfigs = false, bool hasGoodsReceiptActionEnabled = false)
        {
            var res = new List<PurchaseOrderDetailsModel>();
            if (input != null && input.Any())
            {
                res = input.Select(x => new PurchaseOrderDetailsModel(purchaseOrderModel, x, hasIssueCreationConfig, hasConfirmConfig, hasSelectConfig, detailDataLinesConfig, hasFilterOutConfigs, hasGoodsReceiptActionEnabled)).ToList();
            }

            return res;
        }

        /// <summary>
        /// Refreshes only the values. Titles and DataLinesCount keep what the constructor set, so a
        /// changed configuration is not picked up here.
        /// </summary>
        void UpdateLinesValues()
        {
            if (dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                var dims = Item.GetDims(dataLinesConfig.DataLines);


                FirstLineValue = dims.ElementAt(0).Value;

                if (DataLinesCount >= 7)
                {
                    SeventhLineValue = dims.ElementAt(6).Value;
                }

                if (DataLinesCount >= 6)
                {
                    SixthLineValue = dims.ElementAt(5).Value;
                }

                if (DataLinesCount >= 5)
                {
                    FifthLineValue = dims.ElementAt(4).Value;
                }

                if (DataLinesCount >= 4)
                {
                    FourthLineValue = dims.ElementAt(3).Value;
                }

                if (DataLinesCount >= 3)
                {
                    ThirdLineValue = dims.ElementAt(2).Value;
                }

                if (DataLinesCount >= 2)
                {
                    SecondLineValue = dims.ElementAt(1).Value;
                }
            }
            else
            {
                FirstLineValue = string.IsNullOrWhiteSpace(Item.TradeItemName) ? "N/A" : Item.TradeItemName;
                SecondLineValue = string.IsNullOrWhiteSpace(Item.LineNumber) ? "N/A" : Item.LineNumber;
                ThirdLineValue = string.IsNullOrWhiteSpace(Item.GTIN) ? "N/A" : Item.GTIN;
                FourthLineValue = string.IsNullOrWhiteSpace(Item.OrderLineUnit) ? "N/A" : Item.OrderLineUnit;
                FifthLineValue = Item.QTYOrderd == null ? "N/A" : Item.QTYOrderd.ToString();
                SixthLineValue = string.IsNullOrWhiteSpace(Item.ExternalTradeItemNo) ? "N/A" : Item.ExternalTradeItemNo;
            }
        }

        public void Update()
        {
            // The reset is started without awaiting, so Update returns at once. The button flags
            // change about a second later, after the synchronous RaiseAllPropertiesChanged below,
            // and ActionButtonsCount and IsActionButtonsAvailable are notified explicitly then.
            if (IsClosed)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(1000);

                    IsConfirmActionEnabled = false;
                    IsIssueCreationActionEnabled = hasIssueCreationConfig;
                    IsSelectActionEnabled = hasSelectConfig;
                    IsGoodsReceiptActionEnabled = false;

                    // The enable-flag setters notify only themselves, so these two derived counts
                    // need their own notices.
                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }

            // This overload does not rerun auto-completion, so it only reflects changes already
            // made on the current Item.
            UpdateLinesValues();

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Replaces Item and repeats the constructor's auto-completion before the same delayed
        /// closed-state reset. An order that is now open does not get its buttons re-enabled here.
        /// </summary>
        public void Update(PurchaseOrder purchaseOrder)
        {
            Item = purchaseOrder;

            // This must run before IsClosed is read, because setting DoneStatus to true here is
            // what makes the line count as closed.
            if (Item.DoneStatus == null)
            {
                if ((Parent.CountType == PODataCountType.Pallets && Item.IsPalletsDone) || (Parent.CountType == PODataCountType.QTY && IsQTYReceivedDone))
                {
                    Item.DoneStatus = true;
                    Item.OrderStatesEnum = OrderStatusEnum.Completed;
                }
            }


            if (IsClosed)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(1000);

                    IsConfirmActionEnabled = false;
                    IsIssueCreationActionEnabled = hasIssueCreationConfig;
                    IsSelectActionEnabled = hasSelectConfig;
                    IsGoodsReceiptActionEnabled = false;

                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }

            UpdateLinesValues();

            RaiseAllPropertiesChanged();
        }
    }
}
