/*
 * Wraps one despatch advice record as a bindable row for a list, exposing up to seven title/value
 * text lines, received-quantity text and a set of action buttons. The constructor fills the lines
 * either from a data-lines configuration through Item.GetDims or from fixed fields of the record,
 * and enables buttons from the config flags and from whether DoneStatus has a value. The commands
 * publish messenger messages carrying the row instead of acting on it themselves. Both Update
 * overloads refresh the line values and, for rows whose DoneStatus is set, switch the buttons
 * after a one-second background delay. Translate and Messenger are resolved lazily and cached in
 * static fields shared by every row; MapList builds a row per record.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using QuaneTo.DataAccess;
namespace QuaneTo.Core
{
    /// <summary>
    /// Row model for a despatch advice list; it implements IDespatchAdvice and raises change
    /// notifications through SetProperty and RaisePropertyChanged from its base class.
    /// </summary>
    public class DespatchAdviceDetailsModel : BaseMvxNotifyPropertyChanged, IDespatchAdvice
    {
        /// <summary>
        /// The QuaneTo data access Despatch Advice. 
        /// </summary>
        public QuaneTo.DataAccess.DespatchAdvice Item { get; set; }

        /// <summary>
        /// The QuaneTo data access Purchase Order. 
        /// </summary>
        public QuaneTo.DataAccess.PurchaseOrder PurchaseOrder { get; set; }

        /// <summary>
        /// The parent of this Despatch Advice.
        /// </summary>
        public DespatchAdviceModel Parent { get; set; }

        /// <summary>
        /// The index of the Despatch Advice item.
        /// </summary>
        /// <value>The index.</value>
        public int Index { get; set; }

        /// <summary>
        /// The values of the Detail Data Line.
        /// </summary>
        private QuaneTo.DataAccess.PODataLines dataLinesConfig;

        /// <summary>
        /// Gets or sets the Data Lines count.
        /// </summary>
        /// <value>The count.</value>
        public int DataLinesCount { get; set; }

        /// <summary>
        /// Derived from DataLinesCount with no notification of its own; for example a count of 2
        /// gives true and a count of 1 gives false.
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

        /// <summary>
        /// True only for a count of 4 or more, so a count of 3 leaves this false.
        /// </summary>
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

        /// <summary>
        /// True only for a count of 6 or 7, including the default path, which sets the count to 7.
        /// </summary>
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
        /// Shows received over ordered; with DespatchedQuantity 12 this reads "12/12" when
        /// DoneStatus is true and "0/12" otherwise.
        /// </summary>
        public string QTYReceivedText
        {
            get
            {
                return string.Format("{0}/{1}", QTYReceived, QTYOrderd);
            }
        }

        /// <summary>
        /// Reads straight from Item, so Item must be non-null.
        /// </summary>
        public int QTYOrderd
        {
            get
            {
                return Item.DespatchedQuantity;
            }
        }

        /// <summary>
        /// Returns 0 when DoneStatus is null or false, and the full despatched quantity only when
        /// it is true; no partial quantity is tracked.
        /// </summary>
        public int QTYReceived
        {
            get
            {
                if (!Item.DoneStatus.HasValue || !Item.DoneStatus.Value)
                {
                    return 0;
                }

                return Item.DespatchedQuantity;
            }
        }

        /// <summary>
        /// True whenever DoneStatus is true, and also when DespatchedQuantity is 0 or less, since 0
        /// &gt;= 0 holds even for a row not yet done.
        /// </summary>
        public bool IsQTYReceivedDone
        {
            get
            {
                return QTYReceived >= QTYOrderd;
            }
        }

        /// <summary>
        /// The first line title of the despatch advice row.
        /// </summary>
        private string firstLineTitle;

        public string FirstLineTitle
        {
            get { return firstLineTitle; }
            set { SetProperty(ref firstLineTitle, value); }
        }

        /// <summary>
        /// The first line value of the despatch advice row.
        /// </summary>
        private string firstLineValue;

        public string FirstLineValue
        {
            get { return firstLineValue; }
            set { SetProperty(ref firstLineValue, value); }
        }

        /// <summary>
        /// The second line title of the despatch advice row.
        /// </summary>
        private string secondLineTitle;

        public string SecondLineTitle
        {
            get { return secondLineTitle; }
            set { SetProperty(ref secondLineTitle, value); }
        }

        /// <summary>
        /// The second line value of the despatch advice row.
        /// </summary>
        private string secondLineValue;

        public string SecondLineValue
        {
            get { return secondLineValue; }
            set { SetProperty(ref secondLineValue, value); }
        }

        /// <summary>
        /// The third line title of the despatch advice row.
        /// </summary>
        private string thirdLineTitle;

        public string ThirdLineTitle
        {
            get { return thirdLineTitle; }
            set { SetProperty(ref thirdLineTitle, value); }
        }

        /// <summary>
        /// The third line value of the despatch advice row.
        /// </summary>
        private string thirdLineValue;

        public string ThirdLineValue
        {
            get { return thirdLineValue; }
            set { SetProperty(ref thirdLineValue, value); }
        }

        /// <summary>
        /// The fourth line title of the despatch advice row.
        /// </summary>
        private string fourthLineTitle;

        public string FourthLineTitle
        {
            get { return fourthLineTitle; }
            set { SetProperty(ref fourthLineTitle, value); }
        }

        /// <summary>
        /// The fourth line value of the despatch advice row.
        /// </summary>
        private string fourthLineValue;

        public string FourthLineValue
        {
            get { return fourthLineValue; }
            set { SetProperty(ref fourthLineValue, value); }
        }

        /// <summary>
        /// The fifth line title of the despatch advice row.
        /// </summary>
        private string fifthLineTitle;

        public string FifthLineTitle
        {
            get { return fifthLineTitle; }
            set { SetProperty(ref fifthLineTitle, value); }
        }

        /// <summary>
        /// The fifth line value of the despatch advice row.
        /// </summary>
        private string fifthLineValue;

        public string FifthLineValue
        {
            get { return fifthLineValue; }
            set { SetProperty(ref fifthLineValue, value); }
        }

        /// <summary>
        /// The sixth line title of the despatch advice row.
        /// </summary>
        private string sixthLineTitle;

        public string SixthLineTitle
        {
            get { return sixthLineTitle; }
            set { SetProperty(ref sixthLineTitle, value); }
        }

        /// <summary>
        /// The sixth line value of the despatch advice row.
        /// </summary>
        private string sixthLineValue;

        public string SixthLineValue
        {
            get { return sixthLineValue; }
            set { SetProperty(ref sixthLineValue, value); }
        }

        /// <summary>
        /// The seventh line title of the despatch advice row.
        /// </summary>
        private string seventhLineTitle;

        public string SeventhLineTitle
        {
            get { return seventhLineTitle; }
            set { SetProperty(ref seventhLineTitle, value); }
        }

        /// <summary>
        /// The seventh line value of the despatch advice row.
        /// </summary>
        private string seventhLineValue;

        public string SeventhLineValue
        {
            get { return seventhLineValue; }
            set { SetProperty(ref seventhLineValue, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is the last row in the list.
        /// </summary>
        /// <value><c>true</c> if is last; otherwise, <c>false</c>.</value>
        private bool isLast;

        public bool IsLast
        {
            get { return isLast; }
            set { SetProperty(ref isLast, value); }
        }

        /// <summary>
        /// Set only from the data-lines configuration, so rows built on the default path keep it
        /// false.
        /// </summary>
        private bool isNoOfPalletsHidden;

        public bool IsNoOfPalletsHidden
        {
            get { return isNoOfPalletsHidden; }
            set { SetProperty(ref isNoOfPalletsHidden, value); }
        }

        /// <summary>
        /// Computed on each read; changing a flag through its setter does not raise this property,
        /// which is why Update raises it explicitly.
        /// </summary>
        public bool IsActionButtonsAvailable
        {
            get { return ActionButtonsCount > 0; }
        }

        /// <summary>
        /// Counts the four enabled flags, giving 0 to 4; with confirm and select enabled and the
        /// others off the result is 2.
        /// </summary>
        public int ActionButtonsCount
        {
            get
            {
                var c = 0;
                if (IsConfirmActionEnabled)
                {
                    c++;
                }

                if (IsIssueCreationActionEnabled)
                {
                    c++;
                }

                if (IsSelectActionEnabled)
                {
                    c++;
                }

                if (IsFilterOutActionEnabled)
                {
                    c++;
                }

                return c;
            }
        }

        /// <summary>
        /// The FilterOut Action Button in the list
        /// </summary>
        private bool isFilterOutActionEnabled;

        public bool IsFilterOutActionEnabled
        {
            get { return isFilterOutActionEnabled; }
            set { SetProperty(ref isFilterOutActionEnabled, value); }
        }

        /// <summary>
        /// The Confirm Action Button in the list
        /// </summary>
        private bool isConfirmActionEnabled;
        public bool IsConfirmActionEnabled
        {
            get { return isConfirmActionEnabled; }
            set { SetProperty(ref isConfirmActionEnabled, value); }
        }

        /// <summary>
        /// The issue creation Action Button in the list
        /// </summary>
        private bool isIssueCreationActionEnabled;

        public bool IsIssueCreationActionEnabled
        {
            get { return isIssueCreationActionEnabled; }
            set { SetProperty(ref isIssueCreationActionEnabled, value); }
        }

        /// <summary>
        /// The select Action Button in the list
        /// </summary>
        private bool isSelectActionEnabled;

        public bool IsSelectActionEnabled
        {
            get { return isSelectActionEnabled; }
            set { SetProperty(ref isSelectActionEnabled, value); }
        }

        /// <summary>
        /// True while DoneStatus is null, which also covers a null Item because the DoneStatus
        /// getter uses a null-conditional read.
        /// </summary>
        public bool IsEmpty 
        {
            get 
            {
                if (DoneStatus.HasValue)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The getter tolerates a null Item, but the setter writes into Item and needs it non-null.
        /// </summary>
        public bool? DoneStatus
        {
            get => Item?.DoneStatus;
            set
            {
                Item.DoneStatus = value;
                // IsEmpty is derived from DoneStatus, so both must be raised or a bound empty
                // state would go stale.
                RaisePropertyChanged(() => DoneStatus);
                RaisePropertyChanged(() => IsEmpty);
            }
        }


        /// <summary>
        /// Kept so that Update can restore the select button from the original configuration.
        /// </summary>
        private bool hasSelectConfig;

        /// <summary>
        /// Kept so that Update can restore the issue-creation button from the original
        /// configuration.
        /// </summary>
        private bool hasIssueCreationConfig;

        /// <summary>
        /// Static, so it is resolved from the Mvx container once and shared by every row.
        /// </summary>
        private static ITranslatePlugin translate;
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
        /// Static cache of the messenger, resolved on first use and shared by every row, as with
        /// the translator.
        /// </summary>
        private static IMvxMessenger messenger;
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
        /// Each command is created on first access and reused for that row; this one publishes a
        /// FilterOutDesAdvMessage carrying the row.
        /// </summary>
        MvxCommand filterOutCommand;
        public MvxCommand FilterOutCommand
        {
            get
            {
                if (filterOutCommand == null)
                {
                    filterOutCommand = new MvxCommand(() =>
                    {
                        Messenger.Publish(new FilterOutDesAdvMessage(this));
                    });
                }
                return filterOutCommand;
            }
        }

        /// <summary>
        /// Publishes an IssueCreationMessage carrying this row on each execution.
        /// </summary>
        MvxCommand createIssueCommand;
        public MvxCommand CreateIssueCommand
        {
            get
            {
                if (createIssueCommand == null)
                {
                    createIssueCommand = new MvxCommand(() =>
                    {
                        Messenger.Publish(new IssueCreationMessage(this));
                    });
                }
                return createIssueCommand;
            }
        }

        /// <summary>
        /// Publishes a ConfirmOrderLineMessage carrying this row on each execution.
        /// </summary>
        MvxCommand confirmCommand;
        public MvxCommand ConfirmCommand
        {
            get
            {
                if (confirmCommand == null)
                {
                    confirmCommand = new MvxCommand(() =>
                    {
                        Messenger.Publish(new ConfirmOrderLineMessage(this));
                    });
                }
                return confirmCommand;
            }
        }

        /// <summary>
        /// Publishes a SelectOrderMessage carrying this row on each execution.
        /// </summary>
        MvxCommand selectCommand;
        public MvxCommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    selectCommand = new MvxCommand(() =>
                    {
                        Messenger.Publish(new SelectOrderMessage(this));
                    });
                }
                return selectCommand;
            }
        }

        /// <summary>
        /// Clears Parent.HasNextPage before publishing, so the parent reports no further page while
        /// the next page request is handled; Parent must be non-null.
        /// </summary>
        MvxCommand loadNextPageCommand;
        public MvxCommand LoadNextPageCommand
        {
            get
            {
                if (loadNextPageCommand == null)
                {
                    loadNextPageCommand = new MvxCommand(() =>
                    {
                        Parent.HasNextPage = false;
                        Messenger.Publish(new LoadNextPurchasOrdersPageMessage(this));
                    });
                }
                return loadNextPageCommand;
            }
        }

        /// <summary>
        /// All flags default to false and both the configuration and the purchase order list may be
        /// null; despatchAdvice must be non-null since its fields are read unguarded.
        /// </summary>
        public DespatchAdviceDetailsModel(DespatchAdviceModel despatchAdviceModel, QuaneTo.DataAccess.DespatchAdvice despatchAdvice, bool hasIssueCreationConfig = false, bool hasConfirmConfig = false, bool hasSelectConfig = false, QuaneTo.DataAccess.PODataLines dataLinesConfig = null, bool hasFilterOutConfigs = false, List<QuaneTo.DataAccess.PurchaseOrder> purchaseOrders = null)
        {
            Item = despatchAdvice;
            Parent = despatchAdviceModel;
            // Matches on both order number and order line number; stays null when the list is null
            // or nothing matches.
            PurchaseOrder = purchaseOrders?.FirstOrDefault(x => x.Purchaseorder == Item.PurchaseOrder && x.LineNumber == Item.PurchaseOrderLineItemNumber);

            this.dataLinesConfig = dataLinesConfig;

            this.hasSelectConfig = hasSelectConfig;
            this.hasIssueCreationConfig = hasIssueCreationConfig;

            // Any DoneStatus value, true or false, turns off confirm and filter-out, while issue
            // creation and select always follow their config flags.
            if (Item.DoneStatus.HasValue)
            {
                IsConfirmActionEnabled = false;
                IsIssueCreationActionEnabled = hasIssueCreationConfig;
                IsSelectActionEnabled = hasSelectConfig;
                IsFilterOutActionEnabled = false;
            }
            else
            {
                IsConfirmActionEnabled = hasConfirmConfig;
                IsIssueCreationActionEnabled = hasIssueCreationConfig;
                IsSelectActionEnabled = hasSelectConfig;
                IsFilterOutActionEnabled = hasFilterOutConfigs;
            }

            // The configuration path runs only when the config and its DataLines exist and hold at
            // least one entry; otherwise the fixed-field default applies.
            if (dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                // Takes the configured count as is; a count above 7 still fills only seven lines
                // but makes every visibility flag true.
                DataLinesCount = dataLinesConfig.DataLines.Count;

                // The pairs are read by position with ElementAt, so GetDims must yield at least
                // DataLinesCount entries or the reads below throw.
                var des = Item.GetDims(dataLinesConfig.DataLines);

                // Looks up "<key>Title" and falls back to the raw key when the translation is null
                // or empty; a key "GTIN" tries "GTINTitle" first.
                FirstLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(0).Key}Title")) ? des.ElementAt(0).Key : Translate.GetText($"{des.ElementAt(0).Key}Title");
                FirstLineValue = des.ElementAt(0).Value;

                // Each line is filled when the count reaches its position; with a count of 3 only
                // lines one to three are set and lines four to seven stay null.
                if (DataLinesCount >= 7)
                {
                    SeventhLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(6).Key}Title")) ? des.ElementAt(6).Key : Translate.GetText($"{des.ElementAt(6).Key}Title");
                    SeventhLineValue = des.ElementAt(6).Value;
                }

                if (DataLinesCount >= 6)
                {
                    SixthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(5).Key}Title")) ? des.ElementAt(5).Key : Translate.GetText($"{des.ElementAt(5).Key}Title");
                    SixthLineValue = des.ElementAt(5).Value;
                }

                if (DataLinesCount >= 5)
                {
                    FifthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(4).Key}Title")) ? des.ElementAt(4).Key : Translate.GetText($"{des.ElementAt(4).Key}Title");
                    FifthLineValue = des.ElementAt(4).Value;
                }

                if (DataLinesCount >= 4)
                {
                    FourthLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(3).Key}Title")) ? des.ElementAt(3).Key : Translate.GetText($"{des.ElementAt(3).Key}Title");
                    FourthLineValue = des.ElementAt(3).Value;
                }

                if (DataLinesCount >= 3)
                {
                    ThirdLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(2).Key}Title")) ? des.ElementAt(2).Key : Translate.GetText($"{des.ElementAt(2).Key}Title");
                    ThirdLineValue = des.ElementAt(2).Value;
                }

                if (DataLinesCount >= 2)
                {
                    SecondLineTitle = string.IsNullOrEmpty(Translate.GetText($"{des.ElementAt(1).Key}Title")) ? des.ElementAt(1).Key : Translate.GetText($"{des.ElementAt(1).Key}Title");
                    SecondLineValue = des.ElementAt(1).Value;
                }

                // Copies the pallet flag from the same configuration that supplies the lines.
                IsNoOfPalletsHidden = dataLinesConfig.IsNoOfPalletsHidden;
            }
            else
            {
                // Default this 7.
                DataLinesCount = 7;

                // Fixed fields fill lines one to six, each showing "N/A" when its field is null,
                // empty or whitespace; no seventh pair is assigned here.
                FirstLineTitle = Translate.GetText("TradeItemNameTitle");
                FirstLineValue = string.IsNullOrWhiteSpace(Item.TransactionalTradeItemName) ? "N/A" : Item.TransactionalTradeItemName;

                SecondLineTitle = Translate.GetText("PurchaseOrderTitle");
                SecondLineValue = string.IsNullOrWhiteSpace(Item.PurchaseOrder) ? "N/A" : Item.PurchaseOrder;

                ThirdLineTitle = Translate.GetText("GTIN");
                ThirdLineValue = string.IsNullOrWhiteSpace(Item.GTIN) ? "N/A" : Item.GTIN;

                FourthLineTitle = Translate.GetText("OrderLineUnitTitle");
                FourthLineValue = string.IsNullOrWhiteSpace(Item.OrderLineUnit) ? "N/A" : Item.OrderLineUnit;

                FifthLineTitle = Translate.GetText("ExternalTradeItemNoTitle");
                FifthLineValue = string.IsNullOrWhiteSpace(Item.TransactionalTradeItem) ? "N/A" : Item.TransactionalTradeItem;

                SixthLineTitle = Translate.GetText("SSCCTitle");
                SixthLineValue = string.IsNullOrWhiteSpace(Item.SSCC) ? "N/A" : Item.SSCC;
            }
        }

        /// <summary>
        /// Factory method to get a list of Despatch advice details Model instead of just despatch Advice.
        /// </summary>
        /// <returns>The list.</returns>
        /// <param name="input">The despatch advice list as an input.</param>
        public static List<DespatchAdviceDetailsModel> MapList(DespatchAdviceModel despatchAdviceModel,
            List<QuaneTo.DataAccess.DespatchAdvice> input, bool hasIssueCreationConfig = false,
             bool hasConfirmConfig = false, bool hasSelectConfig = false, QuaneTo.DataAccess.PODataLines detailDataLinesConfig = null, bool hasFilterOutConfigs = false, List<QuaneTo.DataAccess.PurchaseOrder> purchaseOrders = null)
        {
            // Starts with an empty list, so null or empty input returns an empty list rather than
            // null.
            var lst = new List<DespatchAdviceDetailsModel>();

            if (input != null && input.Any())
            {
                // Every row gets the same parent, flags, line configuration and purchase order
                // list; only the record differs.
                lst = input.Select(x => new DespatchAdviceDetailsModel(despatchAdviceModel, x,
                                                                       hasIssueCreationConfig,
                                                                       hasConfirmConfig,
                                                                       hasSelectConfig, detailDataLinesConfig, hasFilterOutConfigs, purchaseOrders))
                            .ToList();
            }

            return lst;
        }

        /// <summary>
        /// Refreshes values only, reusing the titles and the DataLinesCount fixed at construction;
        /// it takes the same branch as the constructor because dataLinesConfig is never reassigned.
        /// </summary>
        void UpdateLinesValues()
        {
            if (dataLinesConfig != null && dataLinesConfig.DataLines != null && dataLinesConfig.DataLines.Any())
            {
                // Position-based reads again assume GetDims yields at least DataLinesCount
                // entries.
                var des = Item.GetDims(dataLinesConfig.DataLines);

                FirstLineValue = des.ElementAt(0).Value;

                if (DataLinesCount >= 7)
                {
                    SeventhLineValue = des.ElementAt(6).Value;
                }

                if (DataLinesCount >= 6)
                {
                    SixthLineValue = des.ElementAt(5).Value;
                }

                if (DataLinesCount >= 5)
                {
                    FifthLineValue = des.ElementAt(4).Value;
                }

                if (DataLinesCount >= 4)
                {
                    FourthLineValue = des.ElementAt(3).Value;
                }

                if (DataLinesCount >= 3)
                {
                    ThirdLineValue = des.ElementAt(2).Value;
                }

                if (DataLinesCount >= 2)
                {
                    SecondLineValue = des.ElementAt(1).Value;
                }
            }
            else
            {
                // Mirrors the constructor's default branch and its "N/A" fallback, leaving the
                // seventh value untouched.
                FirstLineValue = string.IsNullOrWhiteSpace(Item.TransactionalTradeItemName) ? "N/A" : Item.TransactionalTradeItemName;
                SecondLineValue = string.IsNullOrWhiteSpace(Item.PurchaseOrder) ? "N/A" : Item.PurchaseOrder;
                ThirdLineValue = string.IsNullOrWhiteSpace(Item.GTIN) ? "N/A" : Item.GTIN;
                FourthLineValue = string.IsNullOrWhiteSpace(Item.OrderLineUnit) ? "N/A" : Item.OrderLineUnit;
                FifthLineValue = string.IsNullOrWhiteSpace(Item.TransactionalTradeItem) ? "N/A" : Item.TransactionalTradeItem;
                SixthLineValue = string.IsNullOrWhiteSpace(Item.SSCC) ? "N/A" : Item.SSCC;
            }
        }

        /// <summary>
        /// Re-reads the current Item; nothing here re-enables confirm or filter-out when DoneStatus
        /// is null.
        /// </summary>
        public void Update()
        {
            if (Item.DoneStatus.HasValue)
            {
                // Fire-and-forget thread-pool task: the flag changes and their notifications come
                // one second later from a background thread, after RaiseAllPropertiesChanged below
                // has already run.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(1000);
                    IsConfirmActionEnabled = false;
                    IsIssueCreationActionEnabled = hasIssueCreationConfig;
                    IsSelectActionEnabled = hasSelectConfig;
                    IsFilterOutActionEnabled = false;
                    // The flag setters raise only their own properties, so the derived count and
                    // availability are raised explicitly.
                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }
			// Values are refreshed before the broadcast so that bound views read the new text.
			UpdateLinesValues();

			// Raises every property, which also covers derived ones such as QTYReceivedText,
			// IsEmpty and the visibility flags.
			RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Replaces the wrapped record; PurchaseOrder is not matched again and keeps whatever the
        /// constructor found.
        /// </summary>
        public void Update(QuaneTo.DataAccess.DespatchAdvice despatchAdvice)
        {
            // Assigned first so that the DoneStatus check and the line values both use the new
            // record.
            Item = despatchAdvice;
            if (Item.DoneStatus.HasValue)
            {
                // Same one-second delayed button switch as the parameterless Update, running after
                // the immediate refresh below.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(1000);
                    IsConfirmActionEnabled = false;
                    IsIssueCreationActionEnabled = hasIssueCreationConfig;
                    IsSelectActionEnabled = hasSelectConfig;
                    IsFilterOutActionEnabled = false;
                    RaisePropertyChanged(() => ActionButtonsCount);
                    RaisePropertyChanged(() => IsActionButtonsAvailable);
                });
            }
			UpdateLinesValues();

			// Broadcasts every property so bindings pick up the new Item's quantities, done state
			// and line values.
			RaiseAllPropertiesChanged();
        }
    }
}
