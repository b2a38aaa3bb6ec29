/*
 * Wraps one purchase order and its detail lines as a bindable list row. The order sits in Item and
 * every detail line in a private list; totals and status flags (empty, in progress, done, error)
 * are worked out from those lines on each read. The grouped constructor maps a group of orders
 * into detail models, numbers them, builds up to four title/value display rows from an optional
 * data-lines configuration, and sets the four action-button flags from configuration flags that it
 * also stores. The two Update methods later refresh totals and restore or clear those flags from
 * the stored values. Commands publish messages carrying this model through a shared messenger, so
 * the actual work happens in handlers outside the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class PurchaseOrderModel : BaseMvxNotifyPropertyChanged, IPurchaseOrder
    {
        /// <summary>
        /// Configuration flags kept by the grouped constructor so both Update methods can restore
        /// the button states. The single-order constructor leaves them all false.
        /// </summary>
        bool hasGoodsReceiptConfig,
            hasConfirmAllConfigs,
            hasSelectConfig,
            hasOrderCloseConfigs;

        /// <summary>
        /// Backing field for HasNextPage. The constructors write it directly, so no change
        /// notification fires during construction.
        /// </summary>
        public bool hasNextPage;
        
        public bool HasNextPage
        {
            get => hasNextPage;
            set => SetProperty(ref hasNextPage, value);
        }
        
        PurchaseOrder item;
        public PurchaseOrder Item
        {
            get => item;
            set => SetProperty(ref item, value);
        }

        /// <summary>
        /// Copied from the data-lines configuration only when that configuration has lines.
        /// Otherwise it keeps the enum's default value.
        /// </summary>
        public PODataCountType CountType { get; private set; } 
        
        
        /// <summary>
        /// The number of display rows, including the closing item-count row. So it is one more than
        /// the number of configured data lines.
        /// </summary>
        public int DataLinesCount { get; set; }
        
        public bool IsAnyIssue => IssuesCount > 0;
        
        /// <summary>
        /// Counts only lines whose DoneStatus is set and false. Lines with a null DoneStatus are
        /// not treated as issues, and a null or empty detail list gives 0.
        /// </summary>
        public int IssuesCount
        {
            get
            {
                if (purchaseOrderDetails != null && purchaseOrderDetails.Any())
                {
                    return purchaseOrderDetails.Count(x => x.DoneStatus != null && !x.DoneStatus.Value);
                }

                return 0;
            }
        }
        
        /// <summary>
        /// Sums over the unfiltered detail list, hidden lines included, and shows received before
        /// ordered. For example, lines ordered 10 and 5 with 4 and 5 received give "9/15".
        /// </summary>
        public string TotalQTYReceivedText
        {
            get
            {
                if (purchaseOrderDetails != null && purchaseOrderDetails.Any())
                {
                    int orderedQty = purchaseOrderDetails.Sum(x => x.QTYOrderd);
                    int receivedQty = purchaseOrderDetails.Sum(x => x.QTYReceived);
                    return $"{receivedQty}/{orderedQty}";
                }

                return "0/0";
            }
        }
        
        public int TotalQTYReceived
        {
            get
            {
                if (purchaseOrderDetails != null && purchaseOrderDetails.Any())
                {
                    return purchaseOrderDetails.Sum(x => x.QTYReceived);
                }

                return 0;
            }
        }
        

        /// <summary>
        /// Only applies when some line has a non-empty TotalNoOfRPacks. Lines are grouped by SSCC,
        /// and a group counts as scanned only when every line in it has a DoneStatus. For example,
        /// SSCC A with two set lines and SSCC B with one unset line give "1 / " followed by the
        /// order's pallet total. In every other case the text comes from Item.
        /// </summary>
        public string ScannedTotalPalletsText
        {
            get
            {
                if (purchaseOrderDetails != null)
                {
                    if (purchaseOrderDetails.Any(x => !string.IsNullOrEmpty(x.Item.TotalNoOfRPacks)))
                    {
                        var groupedPust = purchaseOrderDetails.GroupBy(x => x.Item.SSCC).ToList();

                        if (groupedPust != null && groupedPust.Any())
                        {

                            var numbers = groupedPust
                                .Count(x => x.All(y => y.DoneStatus != null));

                            return $"{numbers} / {Item.TotalNoOfPalletsCount}";
                        }

                        return Item.ScannedTotalPalletsText;
                    }
                }
                
                return Item.ScannedTotalPalletsText;
            }
        }
        

        public bool IsThirdLineVisible => DataLinesCount > 2;
        
        
        public bool IsFourthLineVisible => DataLinesCount > 3;

        /// <summary>
        /// Backing fields for the four title/value display rows, filled once by the grouped
        /// constructor.
        /// </summary>
        string firstLineTitle, firstLineValue, secondLineTitle, secondLineValue, thirdLineTitle, thirdLineValue, fourthLineTitle, fourthLineValue;


        public string FirstLineTitle
        {
            get => firstLineTitle;
            set => SetProperty(ref firstLineTitle, value);
        }

        public string FirstLineValue
        {
            get => firstLineValue;
            set => SetProperty(ref firstLineValue, value);
        }

        public string SecondLineTitle
        {
            get => secondLineTitle;
            set => SetProperty(ref secondLineTitle, value);
        }

        public string SecondLineValue
        {
            get => secondLineValue;
            set => SetProperty(ref secondLineValue, value);
        }

        public string ThirdLineTitle
        {
            get => thirdLineTitle;
            set => SetProperty(ref thirdLineTitle, value);
        }

        public string ThirdLineValue
        {
            get => thirdLineValue;
            set => SetProperty(ref thirdLineValue, value);
        }

        public string FourthLineTitle
        {
            get => fourthLineTitle;
            set => SetProperty(ref fourthLineTitle, value);
        }

        public string FourthLineValue
        {
            get => fourthLineValue;
            set => SetProperty(ref fourthLineValue, value);
        }

        public bool IsActionButtonsAvailable => ActionButtonsCount > 0;


        /// <summary>
        /// Counts how many of the four action flags are enabled, so the result ranges from 0 to 4.
        /// It is computed and never notifies on its own, so code that changes the flags raises it
        /// explicitly.
        /// </summary>
        public int ActionButtonsCount
        {
            get
            {
                var count = 0;
                if (IsConfirmActionEnabled)
                {
                    count++;
                }

                if (IsGoodsReceiptActionEnabled)
                {
                    count++;
                }
                
                if (IsSelectActionEnabled)
                {
                    count++;
                }
                
                if (IsOrderCloseActionEnabled)
                {
                    count++;
                }

                return count;
            }
        }

        bool isConfirmActionEnabled;
        public bool IsConfirmActionEnabled
        {
            get => isConfirmActionEnabled;
            set => SetProperty(ref isConfirmActionEnabled, value);
        }

        bool isOrderCloseActionEnabled;
        public bool IsOrderCloseActionEnabled
        {
            get => isOrderCloseActionEnabled;
            set => SetProperty(ref isOrderCloseActionEnabled, value);
        }
        
        bool isGoodsReceiptActionEnabled;
        public bool IsGoodsReceiptActionEnabled
        {
            get => isGoodsReceiptActionEnabled;
            set => SetProperty(ref isGoodsReceiptActionEnabled, value);
        }

        bool isSelectActionEnabled;
        public bool IsSelectActionEnabled
        {
            get => isSelectActionEnabled;
            set => SetProperty(ref isSelectActionEnabled, value);
        }

        /// <summary>
        /// The first check rules out any closed line, any done pallet or any received quantity. So
        /// whenever the second check is reached with both objects present, it holds. The net result
        /// is true only when Item and details exist, no line is closed, TotalNoOfDonePallets is not
        /// positive and nothing is received. An empty detail list with no done pallets counts as
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Item != null && purchaseOrderDetails != null)
                {
                    if (purchaseOrderDetails.Any(x => x.IsClosed) || Item.TotalNoOfDonePallets > 0 || TotalQTYReceived > 0)
                    {
                        return false;
                    }
                }
                
                if (Item != null && purchaseOrderDetails != null)
                {
                    if (purchaseOrderDetails.All(x => !x.IsClosed) && TotalQTYReceived == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        
        /// <summary>
        /// With a null Item or detail list, both IsEmpty and IsDone are false, so this reports
        /// true.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                if (!IsEmpty && !IsDone)
                {
                    return true;
                }

                return false;
            }
        }
        
        
        /// <summary>
        /// Tri-state result: true when done, false when in error but not done, and null otherwise.
        /// Done is checked first, so an order that is both done and in error reads as valid.
        /// </summary>
        public bool? IsScannedValid
        {
            get
            {
                if (Item != null && purchaseOrderDetails != null)
                {
                    if (IsDone)
                    {
                        return true;
                    }

                    if (IsError)
                    {
                        return false;
                    }
                }

                return null;
            }
        }

        
        /// <summary>
        /// All() is true on an empty list, so an order with no lines reads as done. A null list
        /// reads as not done.
        /// </summary>
        public bool IsDoneStatus
        {
            get
            {
                if (purchaseOrderDetails != null)
                {
                    return purchaseOrderDetails.All(x => x.IsClosed);
                }

                return false;
            }
        }
        
        /// <summary>
        /// Closed lines win outright. Otherwise the pallet check is used only when the order
        /// expects pallets, and then every line needs an Item with IsPalletsDone. An empty detail
        /// list returns true through the All() check.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (Item != null && purchaseOrderDetails != null)
                {
                    if (purchaseOrderDetails.All(x => x.IsClosed))
                    {
                        return true;
                    }

                    if (Item.TotalNoOfPalletsCount > 0)
                    {
                        return purchaseOrderDetails.All(x => x.Item != null && x.Item.IsPalletsDone);
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// When every line has a DoneStatus, any false one means error; this also makes .Value
        /// below safe. If some status is missing and the order expects no pallets, that alone is an
        /// error. Otherwise a line errs when its done pallets exceed its pallet count rounded up.
        /// For example, 2.3 pallets allows 3 done, and 4 is an error.
        /// </summary>
        public bool IsError
        {
            get
            {
                if (Item != null && purchaseOrderDetails != null)
                {
                    if (purchaseOrderDetails.All(x => x.DoneStatus != null))
                    {
                        if (purchaseOrderDetails.All(x => x.DoneStatus.Value))
                        {
                            return false;
                        }

                        return true;
                    }

                    if (Item.TotalNoOfPalletsCount == 0)
                    {
                        return true;
                    }

                    return purchaseOrderDetails.Any(x => x.Item != null &&
                                                         x.Item.NoOfDonePalletsCount >
                                                         Math.Ceiling(x.Item.NoOfPalletsCount));
                }

                return false;
            }
        }
        
        /// <summary>
        /// Holds every detail line, hidden ones included. Most computed properties and both Update
        /// methods read this field rather than the filtered property.
        /// </summary>
        List<PurchaseOrderDetailsModel> purchaseOrderDetails;

        public List<PurchaseOrderDetailsModel> PurchaseOrderDetails
        {
            // Returns a new list of only the non-hidden lines on every read, so adding or removing
            // items in it leaves the stored list unchanged. The line objects themselves are
            // shared, though.
            get => purchaseOrderDetails?.Where(x => x.Item.IsHidden == false).ToList();
            set
            {
                SetProperty(ref purchaseOrderDetails, value);
                // PurchaseOrderCount depends on this list but does not notify by itself.
                RaisePropertyChanged(() => PurchaseOrderCount);
            }
        }
        
        /// <summary>
        /// Counts the unfiltered list, so hidden lines are included in the item count shown in the
        /// display rows.
        /// </summary>
        public int PurchaseOrderCount
        {
            get
            {
                if (purchaseOrderDetails != null && purchaseOrderDetails.Any())
                {
                    return purchaseOrderDetails.Count();
                }

                return 0;
            }
        }
        
        
        bool isExpanded;
        public bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        /// <summary>
        /// Static, so it is resolved from the MvvmCross container on first use and then shared by
        /// every instance.
        /// </summary>
        static ITranslatePlugin translate;
        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                {
                    translate = Mvx.Resolve<ITranslatePlugin>();
                }

                return translate;
            }
        }
        /// <summary>
        /// Static and lazily resolved like Translate. Every command on every row publishes through
        /// this one messenger.
        /// </summary>
        static IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }

                return messenger;
            }
        }
        
        /// <summary>
        /// Each command is created on first read and then reused for the life of the instance.
        /// </summary>
        MvxCommand goodsReceiptCommand, confirmCommand, orderCloseCommand, selectCommand, expandCommand, loadNextPageCommand;

        public MvxCommand GoodsReceiptCommand
        {
            get
            {
                return goodsReceiptCommand ?? (goodsReceiptCommand =
                           new MvxCommand(
                               () =>
                               {
                                   Messenger.Publish(new GoodsReceiptCreationMessage(this));
                               }));
            }
        }
        
        public MvxCommand ConfirmCommand
        {
            get
            {
                return confirmCommand ?? (confirmCommand =
                           new MvxCommand(
                               () =>
                               {
                                   Messenger.Publish(new ConfirmOrderMessage(this));
                               }));
            }
        }
        
        public MvxCommand OrderCloseCommand
        {
            get
            {
                return orderCloseCommand ?? (orderCloseCommand =
                           new MvxCommand(
                               () =>
                               {
                                   Messenger.Publish(new OrderCloseMessage(this));
                               }));
            }
        }
        
        
        public MvxCommand SelectCommand
        {
            get
            {
                return selectCommand ?? (selectCommand =
                           new MvxCommand(
                               () =>
                               {
                                   Messenger.Publish(new SelectOrderMessage(this));
                               }));
            }
        }
        
        public MvxCommand ExpandCommand
        {
            get
            {
                return expandCommand ?? (expandCommand =
                           new MvxCommand(
                               () =>
                               {
                                   IsExpanded = !IsExpanded;
                               }));
            }
        }
        
        public MvxCommand LoadNextPageCommand
        {
            get
            {
                return loadNextPageCommand ?? (loadNextPageCommand =
                           new MvxCommand(
                               () =>
                               {
                                   // HasNextPage is cleared and its bindings notified before the
                                   // load request is published. The command itself does not check
                                   // HasNextPage before publishing.
                                   HasNextPage = false;
                                   Messenger.Publish(new LoadNextPurchasOrdersPageMessage(this));
                               }));
            }
        }
        
        
        
        /// <summary>
        /// Leaves the detail list null, so the detail-based properties return their defaults. Both
        /// Update methods read the list without a null check and so need an instance built by the
        /// grouped constructor. Confirm and goods receipt start enabled here regardless of
        /// configuration.
        /// </summary>
        public PurchaseOrderModel(PurchaseOrder purchaseOrder, bool hasNextPage = false)
        {
            this.hasNextPage = hasNextPage;

            Item = purchaseOrder;
            IsConfirmActionEnabled = true;
            IsGoodsReceiptActionEnabled = true;
        }
        

        public PurchaseOrderModel(
            IGrouping<string, PurchaseOrder> groupedPurchaseOrder,
            bool hasNextPage = false,
            bool expand = false,
            bool hasGoodsReceiptConfig = false,
            bool hasIssueCreationConfig = false,
            bool hasConfirmConfig = false,
            bool hasConfirmAllConfigs = false,
            bool hasSelectConfig = false,
            PODataLines dataLinesConfig = null,
            PODataLines detailDataLinesConfig = null,
            bool hasFilterOutConfigs = false,
            bool hasGoodsReceiptLineConfig = false,
            bool hasOrderCloseConfigs = false
            )
        {
            this.hasNextPage = hasNextPage;

            // The row's header data comes from the group's first order.
            Item = CloneMethod.Clone(groupedPurchaseOrder.FirstOrDefault());

            PurchaseOrderDetails = PurchaseOrderDetailsModel.MapList(this, groupedPurchaseOrder.Select(x => x).ToList(),
                hasIssueCreationConfig, hasConfirmConfig, hasSelectConfig,
                detailDataLinesConfig, hasFilterOutConfigs, hasGoodsReceiptLineConfig);
            
            
            if (PurchaseOrderDetails != null && PurchaseOrderDetails.Any())
            {
                // The filtered property is used here, so IsLast marks the last visible line.
                // Because the lines are shared objects, the flag sticks.
                PurchaseOrderDetails.LastOrDefault().IsLast = true;
            }
            

            // Index is the line's position in the unfiltered list. Update(grouping) uses it as a
            // position in the new grouping, so that grouping must list orders in the same sequence
            // and be at least as long.
            if (purchaseOrderDetails != null && purchaseOrderDetails.Any())
            {
                for (int i = 0; i < purchaseOrderDetails.Count; i++)
                {
                    purchaseOrderDetails[i].Index = i;
                }
            }
            
            if (dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                CountType = dataLinesConfig.CountType;
                
                // The extra row is always the item count. For example, three configured lines give
                // 4 rows: three dimension rows plus the count.
                DataLinesCount = dataLinesConfig.DataLines.Count + 1;
                
                // ElementAt throws if dims has fewer entries than the rows read below. One line
                // needs one entry, two need two, and three or more need three. Dimensions beyond
                // the third are never shown.
                var dims = Item.GetDims(dataLinesConfig.DataLines);
                
                // The title is the translation of the key plus "Title". When that translation is
                // null or empty, the raw key is shown instead.
                FirstLineTitle = string.IsNullOrEmpty(Translate.GetText(dims.ElementAt(0).Key + "Title")) ? dims.ElementAt(0).Key : Translate.GetText(dims.ElementAt(0).Key + "Title");
                FirstLineValue = dims.ElementAt(0).Value;
                
                // The blocks below run from the most rows to the fewest. Whichever row comes right
                // after the last dimension row gets the item count: the fourth here, the third at
                // 3 and the second at 2.
                if (DataLinesCount >= 4)
                {
                    ThirdLineTitle = string.IsNullOrEmpty(Translate.GetText(dims.ElementAt(2).Key + "Title")) ? dims.ElementAt(2).Key : Translate.GetText(dims.ElementAt(2).Key + "Title");
                    ThirdLineValue = dims.ElementAt(2).Value;
                    
                    FourthLineTitle = Translate.GetText("NumberOfItems");
                    FourthLineValue = PurchaseOrderCount.ToString();
                }
                if (DataLinesCount >= 3)
                {
                    SecondLineTitle = string.IsNullOrEmpty(Translate.GetText(dims.ElementAt(1).Key + "Title")) ? dims.ElementAt(1).Key : Translate.GetText(dims.ElementAt(1).Key + "Title");
                    SecondLineValue = dims.ElementAt(1).Value;

                    if (DataLinesCount == 3)
                    {
                        ThirdLineTitle = Translate.GetText("NumberOfItems");
                        ThirdLineValue = PurchaseOrderCount.ToString();
                    }
                }
                if (DataLinesCount == 2)
                {
                    SecondLineTitle = Translate.GetText("NumberOfItems");
                    SecondLineValue = PurchaseOrderCount.ToString();
                }
            }
            else
            {
                // Without configured lines, a fixed layout of order number, container, supplier
                // and item count is used. Blank values show as "N/A".
                DataLinesCount = 4;

                FirstLineTitle = Translate.GetText("PurchaseOrderTitle");
                FirstLineValue = string.IsNullOrWhiteSpace(Item.Purchaseorder) ? "N/A" : Item.Purchaseorder;

                SecondLineTitle = Translate.GetText("ContainerNoTitle");
                SecondLineValue = string.IsNullOrWhiteSpace(Item.ContainerNo) ? "N/A" : Item.ContainerNo;

                ThirdLineTitle = Translate.GetText("SupplierTitle");
                ThirdLineValue = string.IsNullOrWhiteSpace(Item.Supplier) ? "N/A" : Item.Supplier;

                FourthLineTitle = Translate.GetText("NumberOfItems");
                FourthLineValue = PurchaseOrderCount.ToString();
            }
            
            
            // Sums over all lines, hidden ones included. IsEmpty reads this total.
            Item.TotalNoOfDonePallets = purchaseOrderDetails.Sum(x => x.Item.NoOfDonePallets);


            // Once every line is closed, only Select can stay on, and only if configured. An empty
            // detail list also takes this branch.
            if (purchaseOrderDetails.All(x => x.IsClosed))
            {
                IsGoodsReceiptActionEnabled = false;
                IsConfirmActionEnabled = false;
                IsSelectActionEnabled = hasSelectConfig;
                IsOrderCloseActionEnabled = false;
            }
            else
            {
                IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                // Order-level Confirm follows the confirm-all flag. The single-line confirm flag
                // is passed only to the detail models.
                IsConfirmActionEnabled = hasConfirmAllConfigs;
                IsSelectActionEnabled = hasSelectConfig;
                IsOrderCloseActionEnabled = hasOrderCloseConfigs;
            }

            this.hasGoodsReceiptConfig = hasGoodsReceiptConfig;
            this.hasConfirmAllConfigs = hasConfirmAllConfigs;
            this.hasSelectConfig = hasSelectConfig;
            this.hasOrderCloseConfigs = hasOrderCloseConfigs;

            // Auto-expands only when exactly one visible line remains and the caller asked for it.
            if (PurchaseOrderDetails.Count == 1 && expand)
            {
                IsExpanded = true;
            }
        }

        /// <summary>
        /// Recomputes done pallets and button states from the detail lines already held, then
        /// notifies every property.
        /// </summary>
        public void Update()
        {
            Item.TotalNoOfDonePallets = purchaseOrderDetails.Sum(x => x.Item.NoOfDonePallets);

            if (purchaseOrderDetails.All(x => x.IsClosed))
            {
                // Turning the buttons off is deferred by about a second on a background task. The
                // RaiseAllPropertiesChanged call below runs before this block does. So the block
                // raises the two computed counts itself once the flags have changed.
                Task.Run(
                    async () =>
                    {
                        await Task.Delay(1000);
                        
                        IsConfirmActionEnabled = false;
                        IsGoodsReceiptActionEnabled = false;
                        IsSelectActionEnabled = hasSelectConfig;
                        IsOrderCloseActionEnabled = false;

                        RaisePropertyChanged(() => ActionButtonsCount);
                        RaisePropertyChanged(() => IsActionButtonsAvailable);
                    });
            }
            else
            {
                // Not all lines are closed, so the button states are restored straight from the
                // stored configuration flags.
                IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                IsConfirmActionEnabled = hasConfirmAllConfigs;
                IsSelectActionEnabled = hasSelectConfig;
                IsOrderCloseActionEnabled = hasOrderCloseConfigs;
            }


            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// First pushes fresh data into each line, looking it up by the Index set in the
        /// constructor. Then it repeats the same total and button logic as Update().
        /// </summary>
        public void Update(IGrouping<string, PurchaseOrder> groupedPurchaseOrder)
        {
            foreach (var purchaseOrderDetail in purchaseOrderDetails)
            {
                // ElementAt throws if the grouping is shorter than a line's Index.
                var grouped = groupedPurchaseOrder.ElementAt(purchaseOrderDetail.Index);

                purchaseOrderDetail.Update(grouped);
            }

            Item.TotalNoOfDonePallets = purchaseOrderDetails.Sum(x => x.Item.NoOfDonePallets);

            if (purchaseOrderDetails.All(x => x.IsClosed))
            {
                Task.Run(
                    async () =>
                    {
                        await Task.Delay(1000);
                        
                        IsConfirmActionEnabled = false;
                        IsGoodsReceiptActionEnabled = false;
                        IsSelectActionEnabled = hasSelectConfig;
                        IsOrderCloseActionEnabled = false;

                        RaisePropertyChanged(() => ActionButtonsCount);
                        RaisePropertyChanged(() => IsActionButtonsAvailable);
                    });
            }
            else
            {
                IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                IsConfirmActionEnabled = hasConfirmAllConfigs;
                IsSelectActionEnabled = hasSelectConfig;
                IsOrderCloseActionEnabled = hasOrderCloseConfigs;

            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Turns off every action, Select included, unlike the all-closed path. The flags stay off
        /// until an Update call restores them from configuration. The two computed counts are
        /// raised here because the flag setters do not notify them.
        /// </summary>
        public void BlockActionButtons()
        {
            IsConfirmActionEnabled = false;
            IsGoodsReceiptActionEnabled = false;
            IsSelectActionEnabled = false;
            IsOrderCloseActionEnabled = false;

            RaisePropertyChanged(() => ActionButtonsCount);
            RaisePropertyChanged(() => IsActionButtonsAvailable);
        }
    }
}
