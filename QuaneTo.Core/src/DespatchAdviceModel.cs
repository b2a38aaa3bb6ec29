/*
 * Turns a group of despatch advice records that share a key into one bindable row with its detail
 * lines, summary display lines, progress flags and action buttons. The constructor maps the group
 * into DespatchAdviceDetailsModel children, fills up to four title/value lines from the data-lines
 * config, and sets the button flags from the config and the details' DoneStatus values. Commands
 * publish messages on the shared messenger with this model as payload, and their receivers do the
 * work. After the details change, Update recomputes the button flags. Update(grouping) matches
 * each detail to a record by the detail's stored Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    public class DespatchAdviceModel : BaseMvxNotifyPropertyChanged, IDespatchAdvice
    {
        /// <summary>
        /// Static, so every instance shares one plugin and one messenger, each resolved by its
        /// property on first use.
        /// </summary>
        [JsonIgnore]
        private static ITranslatePlugin translate;

        [JsonIgnore]
        private static IMvxMessenger messenger;

        /// <summary>
        /// The three config flags are kept so that Update can put the buttons back after the
        /// details change.
        /// </summary>
        [JsonIgnore]
        private bool hasGoodsReceiptConfig;

        [JsonIgnore]
        private bool hasConfirmAllConfigs;
        
        [JsonIgnore]
        private bool hasSelectConfig;

        public DespatchAdvice Item { get; set; }

        private List<DespatchAdviceDetailsModel> despatchAdviceDetails;        
        /// <summary>
        /// The backing field holds every mapped detail, hidden ones included, but this getter
        /// builds a new filtered list on each read. The counts and sums below read the backing
        /// field, so they include hidden details.
        /// </summary>
        public List<DespatchAdviceDetailsModel> DespatchAdviceDetails
        {
            get
            {
                return despatchAdviceDetails?.Where(x => x.Item.IsHidden == false).ToList();
            }
            set
            {
                SetProperty(ref despatchAdviceDetails, value);
                // The count is derived from the list, so its change must be raised here.
                RaisePropertyChanged(() => DespatchAdviceCount);
            }
        }

        /// <summary>
        /// Counts hidden details too. A null or empty list gives 0.
        /// </summary>
        public int DespatchAdviceCount
        {
            get
            {
                if (despatchAdviceDetails != null && despatchAdviceDetails.Any())
                {
                    return despatchAdviceDetails.Count();
                }

                return 0;
            }
        }

        public bool hasNextPage;
        public bool HasNextPage
        {
            get
            {
                return hasNextPage;
            }
            set
            {
                SetProperty(ref hasNextPage, value);
            }
        }

        /// <summary>
        /// Set only in the constructor: from the data-lines config when one is given, otherwise
        /// Item.
        /// </summary>
        public PODataCountType CountType { get; private set; }

        /// <summary>
        /// One more than the number of configured data lines, because the last display line always
        /// shows the item count.
        /// </summary>
        public int DataLinesCount { get; set; }
        
        /// <summary>
        /// Shown as received/ordered over all details. For example, lines with 3 of 4 and 5 of 6
        /// give "8/10". Its change is only raised through RaiseAllPropertiesChanged in Update.
        /// </summary>
        public string TotalQTYReceivedText
        {
            get
            {
                if (despatchAdviceDetails != null && despatchAdviceDetails.Any())
                {
                    var totalOrderds = despatchAdviceDetails.Sum(x => x.QTYOrderd);
                    var totalReceived = despatchAdviceDetails.Sum(x => x.QTYReceived);
                    
                    return $"{totalReceived}/{totalOrderds}";
                }

                return "0/0";
            }
        }

        public int TotalQTYReceived
        {
            get
            {
                if (despatchAdviceDetails != null && despatchAdviceDetails.Any())
                {
                    return despatchAdviceDetails.Sum(x => x.QTYReceived);
                }

                return 0;
            }
        }

        public bool IsActionButtonsAvailable
        {
            get
            {
                return ActionButtonsCount > 0;
            }
        }

        /// <summary>
        /// Ranges from 0 to 3. The flag setters only notify their own property, so callers raise
        /// this and IsActionButtonsAvailable themselves.
        /// </summary>
        public int ActionButtonsCount
        {
            get
            {
                int count = 0;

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

                return count;
            }
        }
        
        /// <summary>
        /// The current culture's abbreviated month name, upper-cased.
        /// </summary>
        public string PODeliveryMonth
        {
            get
            {
                return Item.EstimatedDeliveryDateTimeAtUltimateConsignee.ToString("MMM").ToUpper();
            }
        }

        public string PODeliveryDay
        {
            get
            {
                return Item.EstimatedDeliveryDateTimeAtUltimateConsignee.ToString("dd").ToUpper();
            }
        }

        private bool isConfirmActionEnabled;
        public bool IsConfirmActionEnabled
        {
            get
            {
                return isConfirmActionEnabled;
            }
            set
            {
                SetProperty(ref isConfirmActionEnabled, value);
            }
        }

        private bool isGoodsReceiptActionEnabled;
        public bool IsGoodsReceiptActionEnabled
        {
            get
            {
                return isGoodsReceiptActionEnabled;
            }
            set
            {
                SetProperty(ref isGoodsReceiptActionEnabled, value);
            }
        }

        private bool isSelectActionEnabled;
        public bool IsSelectActionEnabled
        {
            get
            {
                return isSelectActionEnabled;
            }
            set
            {
                SetProperty(ref isSelectActionEnabled, value);
            }
        }

        private bool isExpanded;
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                SetProperty(ref isExpanded, value);
            }
        }

        /// <summary>
        /// DoneStatus acts as three states: null means not yet handled, true means done, and false
        /// means done with an issue. Only explicit false counts as an issue.
        /// </summary>
        public bool IsAnyIssue
        {
            get
            {
                if (IssuesCount > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public int IssuesCount
        {
            get
            {
                if (despatchAdviceDetails != null && despatchAdviceDetails.Any())
                {
                    return despatchAdviceDetails.Where(x => x.DoneStatus != null && x.DoneStatus == false).Count();
                }

                return 0;
            }
        }
        
        /// <summary>
        /// True when no detail has a status yet. Because All holds for an empty sequence, an empty
        /// list also counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (despatchAdviceDetails != null)
                {
                    return despatchAdviceDetails.All(x => x.DoneStatus == null);
                }
                return true;
            }
        }
        
        /// <summary>
        /// True only when some details have a status and others don't, so an empty list is never in
        /// progress.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                if (despatchAdviceDetails != null)
                {
                    return !despatchAdviceDetails.All(x => x.DoneStatus != null) && despatchAdviceDetails.Any(x => x.DoneStatus != null);
                }
                return false;
            }
        }

        /// <summary>
        /// True when every detail has a status. This includes an empty list, since All holds there.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (despatchAdviceDetails != null)
                {
                    return despatchAdviceDetails.All(x => x.DoneStatus != null);
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the same result as IsDone.
        /// </summary>
        public bool IsDoneStatus
        {
            get
            {
                if (despatchAdviceDetails != null)
                {
                    return despatchAdviceDetails.All(x => x.DoneStatus != null);
                }
                return false;
            }
        }

        private string firstLineTitle;
        public string FirstLineTitle
        {
            get
            {
                return firstLineTitle;
            }
            set
            {
                SetProperty(ref firstLineTitle, value);
            }
        }

        private string firstLineValue;
        public string FirstLineValue
        {
            get
            {
                return firstLineValue;
            }
            set
            {
                SetProperty(ref firstLineValue, value);
            }
        }

        private string secondLineTitle;
        public string SecondLineTitle
        {
            get
            {
                return secondLineTitle;
            }
            set
            {
                SetProperty(ref secondLineTitle, value);
            }
        }

        private string secondLineValue;
        public string SecondLineValue
        {
            get
            {
                return secondLineValue;
            }
            set
            {
                SetProperty(ref secondLineValue, value);
            }
        }

        private string thirdLineTitle;
        public string ThirdLineTitle
        {
            get
            {
                return thirdLineTitle;
            }
            set
            {
                SetProperty(ref thirdLineTitle, value);
            }
        }

        private string thirdLineValue;
        public string ThirdLineValue
        {
            get
            {
                return thirdLineValue;
            }
            set
            {
                SetProperty(ref thirdLineValue, value);
            }
        }

        private string fourthLineTitle;
        public string FourthLineTitle
        {
            get
            {
                return fourthLineTitle;
            }
            set
            {
                SetProperty(ref fourthLineTitle, value);
            }
        }

        private string fourthLineValue;
        public string FourthLineValue
        {
            get
            {
                return fourthLineValue;
            }
            set
            {
                SetProperty(ref fourthLineValue, value);
            }
        }

        /// <summary>
        /// Resolved from the Mvx container on the first read and then kept in the static field for
        /// all instances.
        /// </summary>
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
        
        private MvxCommand goodsReceiptCommand;

        /// <summary>
        /// Each command is built on its first read and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public MvxCommand GoodsReceiptCommand
        {
            get
            {
                if (goodsReceiptCommand == null)
                {
                    goodsReceiptCommand = new MvxCommand(() =>
                    {
                        this.Messenger.Publish(new GoodsReceiptCreationMessage(this));
                    });
                }

                return goodsReceiptCommand;
            }
        }
        

        private MvxCommand confirmCommand;

        public MvxCommand ConfirmCommand
        {
            get
            {
                if (confirmCommand == null)
                {
                    confirmCommand = new MvxCommand(() =>
                    {
                        this.Messenger.Publish(new ConfirmOrderMessage(this));
                    });
                }

                return confirmCommand;
            }
        }

        private MvxCommand selectCommand;

        public MvxCommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    selectCommand = new MvxCommand(() =>
                    {
                        this.Messenger.Publish(new SelectOrderMessage(this));
                    });
                }

                return selectCommand;
            }
        }

        private MvxCommand loadNextPageCommand;

        public MvxCommand LoadNextPageCommand
        {
            get
            {
                if (loadNextPageCommand == null)
                {
                    loadNextPageCommand = new MvxCommand(() =>
                    {
                        // Cleared before publishing, so the row stops reporting a further page
                        // while the receiver handles the request.
                        HasNextPage = false;
                        Messenger.Publish(new LoadNextPurchasOrdersPageMessage(this));
                    });
                }

                return loadNextPageCommand;
            }
        }

        private MvxCommand expandCommand;

        public MvxCommand ExpandCommand
        {
            get
            {
                if (expandCommand == null)
                {
                    expandCommand = new MvxCommand(() =>
                    {
                        IsExpanded = !IsExpanded;
                    });
                }

                return expandCommand;
            }
        }

        /// <summary>
        /// The group must hold at least one record. Its first record supplies the header fields,
        /// and all of its records go to the details.
        /// </summary>
        public DespatchAdviceModel(
            IGrouping<string, DespatchAdvice> groupedDespatchAdvice,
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
            List<PurchaseOrder> purchaseOrders = null)
        {
            // This writes the field directly, so no change notification is raised during
            // construction.
            this.hasNextPage = hasNextPage;

            // Item is built by Clone from the group's first record.
            this.Item = groupedDespatchAdvice.FirstOrDefault().Clone<DespatchAdvice>();

            // The setter also raises DespatchAdviceCount. MapList receives this model as the
            // children's parent.
            DespatchAdviceDetails = (DespatchAdviceDetailsModel.MapList(this, groupedDespatchAdvice.Select(x => x).ToList(), hasIssueCreationConfig, hasConfirmConfig, hasSelectConfig, detailDataLinesConfig, hasFilterOutConfigs, purchaseOrders));

            if (DespatchAdviceDetails != null && DespatchAdviceDetails.Any())
            {
                // This reads the filtered getter, so the last visible detail is marked. The
                // filtered list holds the same objects as the stored one, so the flag reaches
                // them.
                DespatchAdviceDetails.LastOrDefault().IsLast = true;
            }

            if(despatchAdviceDetails != null && despatchAdviceDetails.Any())
            {
                // Each Index is a position in the unfiltered list. Update(grouping) uses it to
                // pick the matching record out of the grouping.
                for(int i = 0; i < despatchAdviceDetails.Count; i++)
                {
                    despatchAdviceDetails[i].Index = i;
                }
            }

            // Display lines come from the config: each title is the translation of key+"Title", or
            // the raw key when that translation is empty. The count line is placed last. For
            // example, 1 configured line gives DataLinesCount 2 (dim 0 then count), and 2 lines
            // give 3 (dims 0 and 1, then count). 3 or more lines give 4 or more (dims 0, 1 and 2,
            // then count on the fourth line). At most three dims are shown.
            if(dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                CountType = dataLinesConfig.CountType;
                DataLinesCount = dataLinesConfig.DataLines.Count + 1;

                var dims = this.Item.GetDims(dataLinesConfig.DataLines);

                // GetDims must return at least as many entries as the lines read below, up to
                // three.
                FirstLineTitle = String.IsNullOrEmpty(Translate.GetText(dims.ElementAt(0).Key + "Title")) ? dims.ElementAt(0).Key : Translate.GetText(dims.ElementAt(0).Key + "Title");
                FirstLineValue = dims.ElementAt(0).Value;

                // This block sets the third and fourth lines. The second line for this case is
                // filled by the next block, since 4 also satisfies >= 3.
                if (DataLinesCount >= 4)
                {
                    this.ThirdLineTitle = String.IsNullOrEmpty(Translate.GetText(dims.ElementAt(2).Key + "Title")) ? dims.ElementAt(2).Key : Translate.GetText(dims.ElementAt(2).Key + "Title");
                    this.ThirdLineValue = dims.ElementAt(2).Value;
                    this.FourthLineTitle = Translate.GetText("NumberOfItems");
                    this.FourthLineValue = this.DespatchAdviceCount.ToString();
                }

                if (DataLinesCount >= 3)
                {
                    this.SecondLineTitle = String.IsNullOrEmpty(Translate.GetText(dims.ElementAt(1).Key + "Title")) ? dims.ElementAt(1).Key : Translate.GetText(dims.ElementAt(1).Key + "Title");
                    this.SecondLineValue = dims.ElementAt(1).Value;

                    if (DataLinesCount == 3)
                    {
                        this.ThirdLineTitle = Translate.GetText("NumberOfItems");
                        this.ThirdLineValue = this.DespatchAdviceCount.ToString();
                    }
                }

                if (DataLinesCount == 2)
                {
                    SecondLineTitle = Translate.GetText("NumberOfItems");
                    SecondLineValue = this.DespatchAdviceCount.ToString();
                }
            }
            else
            {
                // Without a config, there are two lines: the GSIN, or "N/A" when it is blank, and
                // then the item count.
                CountType = PODataCountType.Item;
                DataLinesCount = 2;

                this.FirstLineTitle = this.Translate.GetText("GSINTitle");
                this.FirstLineValue = string.IsNullOrWhiteSpace(Item.GSIN) ? "N/A" : Item.GSIN;

                this.SecondLineTitle = Translate.GetText("NumberOfItems");
                this.SecondLineValue = this.DespatchAdviceCount.ToString();
            }
            
            // Reads the unfiltered list, so hidden details also decide this. Once every detail has
            // a status, goods receipt and confirm are turned off, and select still follows its
            // config.
            if (despatchAdviceDetails.All(x => x.DoneStatus != null))
            {
                this.IsGoodsReceiptActionEnabled = false;
                this.IsConfirmActionEnabled = false;
                this.IsSelectActionEnabled = hasSelectConfig;
            }
            else
            {
                this.IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                this.IsConfirmActionEnabled = hasConfirmAllConfigs;
                this.IsSelectActionEnabled = hasSelectConfig;
            }

            this.hasGoodsReceiptConfig = hasGoodsReceiptConfig;
            this.hasConfirmAllConfigs = hasConfirmAllConfigs;
            this.hasSelectConfig = hasSelectConfig;

            // Auto-expands only when exactly one visible detail exists and the caller asked for
            // expansion.
            if (this.DespatchAdviceDetails.Count == 1 & expand)
            {
                this.IsExpanded = true;
            }
        }

        public void Update()
        {
            // When all details are done, the button flags change after a one-second delay on a
            // thread-pool task. RaiseAllPropertiesChanged below fires first, which is why the task
            // raises the derived counts itself.
            if (despatchAdviceDetails.All(x => x.DoneStatus != null))
            {
                Task.Run(async () =>
                {
                    await Task.Delay(1000);

                    // hardcode refresh cells buttons
                    IsConfirmActionEnabled = false;
                    IsGoodsReceiptActionEnabled = false;
                    IsSelectActionEnabled = hasSelectConfig;
                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }
            else
            {
                // The else branch restores the configured flags at once. The
                // RaiseAllPropertiesChanged call below also covers the derived counts.
                this.IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                this.IsConfirmActionEnabled = hasConfirmAllConfigs;
                this.IsSelectActionEnabled = hasSelectConfig;
            }

            RaiseAllPropertiesChanged();
        }
        
        public void Update(IGrouping<string, DespatchAdvice> groupedDespatchAdvice)
        {
            // Loops over hidden details too. ElementAt throws when a detail's Index is past the
            // end of the new grouping, so the grouping must keep the order and length used at
            // construction.
            foreach (var despatchAdviceDetail in despatchAdviceDetails)
            {
                var despatchAdvice = groupedDespatchAdvice.ElementAt(despatchAdviceDetail.Index);
                
                despatchAdviceDetail.Update(despatchAdvice);
            }
            
            // Follows the same rule as Update(): once all details are done, the buttons change
            // after the delay, and otherwise the config values are restored at once.
            if (despatchAdviceDetails.All(x => x.DoneStatus != null))
            {
                Task.Run(async () =>
                {
                    await Task.Delay(1000);

                // hardcode refresh cells buttons
                IsConfirmActionEnabled = false;
                IsGoodsReceiptActionEnabled = false;
                IsSelectActionEnabled = hasSelectConfig;
                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }
            else
            {
                this.IsGoodsReceiptActionEnabled = hasGoodsReceiptConfig;
                this.IsConfirmActionEnabled = hasConfirmAllConfigs;
                this.IsSelectActionEnabled = hasSelectConfig;
            }
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Turns off all three buttons, select included, unlike the all-done state. The derived
        /// counts are raised here because the flag setters don't raise them.
        /// </summary>
        public void BlockActionButtons()
        {
            this.IsConfirmActionEnabled = false;
            this.IsGoodsReceiptActionEnabled = false;
            this.IsSelectActionEnabled = false;
            RaisePropertyChanged(() => ActionButtonsCount);
            RaisePropertyChanged(() => IsActionButtonsAvailable);
        }
    }
}
