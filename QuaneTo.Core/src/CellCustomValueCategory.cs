/*
 * A form cell for one custom-value category: it holds the typed text, checks it against length,
 * barcode, purchase-order and pick-from-list rules, and keeps Completed equal to the latest
 * IsValid result. It talks to sibling cells over the MvvmCross messenger. Trade-item selections,
 * clears, autocomplete updates and dependent-category defaults arrive through subscriptions made
 * in the constructor and ParseDimName, and Dispose releases them. For purchase-order, trade-item
 * and related-issue categories, each Value change restarts an ITimer. Its tick publishes a PO
 * validation message, fetches trade items through the getTradeItems delegate, or reports a
 * quantity drop as a quick issue. Suggestions are filtered as the user types and merged with trade
 * items into one list for the view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    /// <summary>
    /// Dispose must be called to release the messenger subscriptions; each is held by a token field
    /// that Dispose unsubscribes and disposes.
    /// </summary>
    public class CellCustomValueCategory : CellBaseCategory, IExpanded, IValidate, ITradeItemsAutoComplete, IDisposable, ICellCategoryComplete, ICellFocusable
    {
        #region Private Properties
        /// <summary>
        /// Debounce delay in milliseconds for the purchase-order and related-issue timers; the
        /// trade-item timer uses 1000 instead.
        /// </summary>
        private const int DefaultTimerInterval = 2000;
        private readonly CategoryType type;
        /// <summary>
        /// Taken from Category.MinSize and MaxSize, defaulting to 0 and 5000. IsValid and
        /// ShouldChangeCharacter use them to bound the length of Value.
        /// </summary>
        private readonly int min;
        private readonly int max;
        private readonly INotificator notificator;
        /// <summary>
        /// Called with the dim name on a trade-item timer tick, and with null on refresh and on the
        /// initial load of a preset value. It stays null when the constructor is told to ignore
        /// trade items, so every call through ?. yields null.
        /// </summary>
        private readonly Func<string, List<TradeItemResponse>> getTradeItems;
        private MvxSubscriptionToken tradeItemClearMessengerSubscriptionToken;
        private MvxSubscriptionToken tradeItemMessengerSubscriptionToken;
        private MvxSubscriptionToken tradeItemsAutoCompleteUpdateMessageSubscriptionToken;
        private MvxSubscriptionToken dependentCategoriesMessageSubscriptionToken;
        private Action onSearchAction;
        /// <summary>
        /// Value copied from a TradeItemSelectedMessage when the category requires picking from a
        /// list. With no trade-item list present, IsValid accepts Value only if it equals this. A
        /// new non-empty list clears it.
        /// </summary>
        private string selectedTradeItemValue;
        /// <summary>
        /// Other focusable cells, excluding this one, as given to SetFocusAction.
        /// </summary>
        private List<object> cellsForNextFocus;
        /// <summary>
        /// For the PurchaseOrder dim, IsValid fails unless val equals this exact string.
        /// </summary>
        private string acceptedPurchaseOrder;
        private List<CellSugestion> suggestions;
        private MvxCommand<object> onSuggestionOrTradeItemSelectedCommand;
        private MvxCommand<object> tradeItemSelectionCommand;
        private List<CellSugestion> suggestionsAutoComplete;
        private MvxCommand<object> onSuggestionSelected;
        private MvxCommand onSearchCommand;
        private bool completed;
        private bool isReadonly;
        /// <summary>
        /// Largest integer parsed from earlier values since val was last null;
        /// OnTickForRelatedIssues compares the current value against it.
        /// </summary>
        private int? previousValue;
        /// <summary>
        /// Message handlers write this field directly and raise PropertyChanged by hand. That skips
        /// the Value setter's timer restart, suggestion filtering and best-before check.
        /// </summary>
        public string val;
        private bool expanded;
        private bool isLast;
        private bool showProgress;
        /// <summary>
        /// Created only for PurchaseOrder, trade-item dims, or categories with a RelatedIssue; null
        /// for every other category, and null during the constructor until that point.
        /// </summary>
        private ITimer valueChangedTimer;
        #endregion
        #region Public Properties

        public Action OnSetFocus { get; private set; }
        public string AcceptedPurchaseOrder
        {
            get
            {
                return acceptedPurchaseOrder;
            }

            set
            {
                acceptedPurchaseOrder = value;
                // Revalidates immediately, because IsValid compares the PurchaseOrder value
                // against this field. IsValid can also publish dependent categories as a side
                // effect.
                this.Completed = IsValid();
            }
        }

        public bool IsTradeItemAutoComplete { get; set; }
        public bool IsSearch { get; set; }
        public int MinLength { get
            {
                return min;
            } }
        public int MaxLength { get
            {
                return max;
            } }
        /// <summary>
        /// Assigning a list re-filters it against the current Value through SetSuggestions.
        /// </summary>
        public List<CellSugestion> Suggestions
        {
            get
            {
                return suggestions;
            }

            set
            {
                suggestions = value;
                SetSuggestions();
            }
        }
        /// <summary>
        /// Routes a picked row by its runtime type; any object that is neither a TradeItemResponse
        /// nor a CellSugestion is ignored.
        /// </summary>
        public MvxCommand<object> OnSuggestionOrTradeItemSelectedCommand
        {
            get
            {
                if (onSuggestionOrTradeItemSelectedCommand == null)
                {
                    onSuggestionOrTradeItemSelectedCommand = new MvxCommand<object>(selected =>
                    {
                        if (selected is TradeItemResponse)
                        {
                            TradeItemSelectionCommand.Execute(selected);
                        } else if (selected is CellSugestion)
                        {
                            OnSuggestionSelected.Execute(selected);
                        }
                    });
                }

                return onSuggestionOrTradeItemSelectedCommand;
            }
        }
        /// <summary>
        /// A new list is built on each read, with filtered suggestions first and trade items after.
        /// If building it throws, the getter returns null, so bindings must accept null.
        /// </summary>
        public List<object> SuggestionsAndTradeItemsAutoComplete
        {
            get
            {
                try
                {
                    List<object> all = new List<object>();

                    if (this.SuggestionsAutoComplete != null && this.SuggestionsAutoComplete.Any())
                    {
                        var newSuggestions = SuggestionsAutoComplete.Select(x => (object)x).ToList();
                        all.AddRange(newSuggestions);
                    }

                    if (this.TradeItemsAutoComplete != null && this.TradeItemsAutoComplete.Any())
                    {
                        var newTradeItems = this.TradeItemsAutoComplete.Select(x => (object)x).ToList();
                        all.AddRange(newTradeItems);
                    }

                    return all;
                }
                catch (Exception ex)
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Backed by State rather than a field, and created lazily there. Only categories whose dim
        /// is in TradeItemDimNames see the stored list; every other category gets a new empty list
        /// on each read.
        /// </summary>
        public List<TradeItemResponse> TradeItemsAutoComplete
        {
            get
            {
                if (State.TradeItemsAutoComplete == null)
                {
                    State.TradeItemsAutoComplete = new List<TradeItemResponse>();
                }

                if (Constants.TradeItemDimNames.Contains(Category.DimName))
                {
                    return State.TradeItemsAutoComplete;
                }
                else
                {
                    return new List<TradeItemResponse>();
                }
            }
            // The order matters: the list is stored, bindings are notified and Completed is
            // recomputed before other cells hear of the change and before a single result is
            // auto-selected.
            private set
            {
                State.TradeItemsAutoComplete = value;

                RaisePropertyChanged(() => TradeItemsAutoComplete);
                RaisePropertyChanged(() => SuggestionsAndTradeItemsAutoComplete);
                this.Completed = IsValid();

                // A fresh non-empty list replaces any earlier single selection, so IsValid then
                // matches Value against the list instead.
                if (this.State.TradeItemsAutoComplete != null && this.State.TradeItemsAutoComplete.Any() && !string.IsNullOrEmpty(selectedTradeItemValue))
                {
                    this.selectedTradeItemValue = null;
                }

                Messenger.Publish(new TradeItemsAutoCompleteUpdateMessage(this));

                // Exactly one match is picked automatically. The selection command publishes it
                // and then assigns an empty list, which re-enters this setter with zero items and
                // stops there.
                if (this.State.TradeItemsAutoComplete != null && this.State.TradeItemsAutoComplete.Count == 1)
                {
                    TradeItemSelectionCommand.Execute(this.State.TradeItemsAutoComplete.FirstOrDefault());
                }
            }
        }
        public MvxCommand<object> TradeItemSelectionCommand
        {
            get
            {
                if (tradeItemSelectionCommand == null)
                {
                    tradeItemSelectionCommand = new MvxCommand<object>(param =>
                    {
                        // The selected item is turned into a key/value map keyed by dim name; the
                        // matching cells copy their values from it.
                        var elements = (param as TradeItemResponse).GetTradeItemElements();

                        // Despatch-advice details are added only when a purchase order has been
                        // confirmed in State.
                        if (!string.IsNullOrEmpty(State.PurchaseOrderConfirmed))
                        {
                            var despatchAdviceRepository = Mvx.Resolve<IDespatchAdviceRepository>();
                            var purchaseOrderRepository = Mvx.Resolve<IPurchaseOrderRepository>();

                            var items = despatchAdviceRepository.GetDespatchAdvice(State.PurchaseOrderConfirmed, null, null);
                            var purchaseOrders = purchaseOrderRepository.GetPurchaseOrders(State.PurchaseOrderConfirmed);

                            if (items != null && items.Any() && purchaseOrders != null && purchaseOrders.Any() && elements.ContainsKey("ExternalTradeItemNo"))
                            {
                                var itemNo = elements["ExternalTradeItemNo"];
                                // The PO line for this item comes from the first purchase-order
                                // row with the same ExternalTradeItemNo. If no row matches,
                                // lineNumber is null and the filter below accepts advices on any
                                // line.
                                var lineNumber = purchaseOrders.FirstOrDefault(x => x.ExternalTradeItemNo == itemNo)?.LineNumber;

                                var ddAds = items.Where(x => x.TransactionalTradeItem == itemNo && (string.IsNullOrEmpty(lineNumber) || x.PurchaseOrderLineItemNumber == lineNumber)).ToList();

                                if (ddAds != null && ddAds.Any())
                                {
                                    var differentShipments = ddAds.Select(x => x.DespatchAdviceIdentification).Distinct().ToList();

                                    // Several distinct shipment ids trigger an alert that lists
                                    // them, but the first advice is still used below.
                                    if (differentShipments.Count > 1)
                                    {
                                        notificator.ShowAlert(Translate.GetText("FoundMultipleShipmentsText") + ":\n" + StringExtensions.ListToString(differentShipments, "\n"));
                                    }

                                    var firstDespatchAdvice = ddAds.FirstOrDefault();
                                    elements.Add("despatchAdviceIdentification", firstDespatchAdvice.DespatchAdviceIdentification);

                                    // An SSCC is added only when exactly one advice matches; with
                                    // several matches the pallet is ambiguous.
                                    if (ddAds.Count == 1)
                                    {
                                        elements.Add("SSCC", firstDespatchAdvice.SSCC);
                                    }
                                }
                            }
                        }

                        // Every cell subscribed in ParseDimName, this one included, fills itself
                        // from the published map; the autocomplete list is then emptied.
                        Messenger.Publish(new TradeItemSelectedMessage(this, elements));
                        this.TradeItemsAutoComplete = new List<TradeItemResponse>();
                    });
                }

                return tradeItemSelectionCommand;
            }
        }
        public List<CellSugestion> SuggestionsAutoComplete
        {
            get
            {
                if (suggestionsAutoComplete == null)
                {
                    suggestionsAutoComplete = new List<CellSugestion>();
                }

                return suggestionsAutoComplete;
            }
            private set
            {
                suggestionsAutoComplete = value;
                RaisePropertyChanged(() => SuggestionsAutoComplete);
            }
        }
        public MvxCommand<object> OnSuggestionSelected
        {
            get
            {
                if (onSuggestionSelected == null)
                {
                    onSuggestionSelected = new MvxCommand<object>(suggestion =>
                    {
                        // Goes through the Value setter, so validation, timers and filtering all
                        // run; ClearSuggestions then closes the dropdown.
                        this.Value = (suggestion as CellSugestion).Text;
                        ClearSuggestions();
                    });
                }

                return onSuggestionSelected;
            }
        }
        public MvxCommand OnSearchCommand
        {
            get
            {
                if (onSearchCommand == null)
                {
                    onSearchCommand = new MvxCommand(() =>
                    {
                        // Does nothing when SetupSearchAction assigned no action.
                        onSearchAction?.Invoke();
                    });
                }

                return onSearchCommand;
            }
        }
        public override Category Category { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public override bool IsRequired { get; set; }
        public bool Completed
        {
            get
            {
                return completed;
            }

            set
            {
                SetProperty(ref completed, value);
            }
        }
        public override bool IsReadonly
        {
            get
            {
                return isReadonly;
            }

            set
            {
                SetProperty(ref isReadonly, value);
            }
        }
        public override string Value
        {
            get
            {
                return val;
            }

            set
            {
                // Quantity-drop tracking runs only for Number categories with a RelatedIssue and a
                // timer. It reads the old val, because SetProperty has not run yet.
                if (type == CategoryType.Number && Category.RelatedIssue != null && valueChangedTimer != null)
                {
                    // For example, old "10" then new "7": previousValue becomes 10 and the timer
                    // restarts. On the tick, 7 is below 10, so a quick issue of "3" is published.
                    if (val != null)
                    {
                        int intVal;

                        if (Int32.TryParse(val, out intVal))
                        {
                            if (previousValue == null || (previousValue != null && previousValue < intVal))
                            {
                                previousValue = intVal;
                            }
                        }

                        valueChangedTimer.Stop();
                        valueChangedTimer.Start();
                    }
                    else if (val == null)
                    {
                        // Clearing the field resets the baseline, so the next typed number starts
                        // fresh.
                        previousValue = null;
                    }
                }

                // SetProperty raises PropertyChanged only when the value differs, but the steps
                // below run on every assignment.
                SetProperty(ref val, value);
                this.SetSuggestions();
                OnBestBeforeDate();

                if (Category.DimName == "PurchaseOrder" || Constants.TradeItemDimNames.Contains(Category.DimName))
                {
                    if (valueChangedTimer != null)
                    {
                        // Once completed, an empty or too-short value marks the cell incomplete
                        // and returns without restarting the timer. For example, with min 3,
                        // deleting down to "ab" triggers no lookup or PO check.
                        if (Completed)
                        {
                            if (String.IsNullOrEmpty(val) || (!string.IsNullOrEmpty(val) && val.Length < min))
                            {
                                this.Completed = false;
                                return;
                            }
                        }

                        // Restarting on each keystroke pushes the tick back by the interval, so
                        // the lookup fires only after typing pauses.
                        this.Completed = IsValid();
                        valueChangedTimer.Stop();
                        valueChangedTimer.Start();
                    }
                    else
                    {
                        // This branch runs while the constructor applies a default value, before
                        // the timer has been created.
                        this.Completed = IsValid();
                    }
                }
                else
                {
                    this.Completed = IsValid();
                }
            }
        }
        public bool Expanded
        {
            get
            {
                return expanded;
            }

            set
            {
                SetProperty(ref expanded, value);
            }
        }
        public bool IsLast
        {
            get
            {
                return isLast;
            }

            set
            {
                SetProperty(ref isLast, value);
            }
        }
        public bool ShowProgress
        {
            get
            {
                return showProgress;
            }

            set
            {
                SetProperty(ref showProgress, value);
            }
        }
        public KeyboardType Keyboard { get; set; }
        /// <summary>
        /// Static, so every instance shares one messenger resolved on first use.
        /// </summary>
        private static IMvxMessenger messenger;
        private IMvxMessenger Messenger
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
        public ITranslatePlugin Translate { get; set; }
        public MvxCommand ShowDescriptionCommand
        {
            get
            {
                if (showDescriptionCommand == null)
                {
                    showDescriptionCommand = new MvxCommand(OnShowDescription);
                }

                return showDescriptionCommand;
            }
        }

        #endregion
        #region Constructor

        public CellCustomValueCategory(Category cat, string defValue = null, 
            Func<string, List<TradeItemResponse>> getTradeItems = null, 
            Action onSearchPOAction = null, 
            bool ignoreTradeItemsAction = false, 
            Action onSearchDesAdvAction = null)
        {
            Category = cat;
            Title = cat.CategoryName;
            Description = cat.CategoryDescription;
            this.IsRequired = cat.CategoryIsMandatory;
            // A missing size falls back to 0 to 5000 characters.
            this.min = cat.MinSize ?? 0;
            this.max = cat.MaxSize ?? 5000;

            // When the flag is set, getTradeItems stays null, so ticks and refreshes produce null
            // lists that the TradeItemsAutoComplete setter stores.
            if (!ignoreTradeItemsAction)
            {
                this.getTradeItems = getTradeItems;
            }

            SetupSearchAction(cat, onSearchPOAction, onSearchDesAdvAction);

            // Enum.Parse throws if the category's type string names no CategoryType member.
            this.type = (CategoryType)Enum.Parse(typeof(CategoryType), cat.CategoryType);
            this.notificator = Mvx.Resolve<INotificator>();
            this.Translate = Mvx.Resolve<ITranslatePlugin>();

            // A default counts as an accepted purchase order too. It is applied before the timers
            // and subscriptions below exist, so it starts no tick.
            if (!string.IsNullOrEmpty(defValue))
            {
                this.AcceptedPurchaseOrder = defValue;
                this.Value = defValue;
            }

            ParseDimName(cat);
            SetupSuggestions(cat);

            if (cat.DimName == "PurchaseOrder")
            {
                if (onSearchAction != null)
                {
                    IsSearch = true;
                }

                valueChangedTimer = Mvx.Resolve<ITimer>();
                valueChangedTimer.Interval = DefaultTimerInterval;
                valueChangedTimer.OnTick = OnTickForPurchaseOrder;
            }
            else if (cat.DimName == "despatchAdviceIdentification")
            {
                if (onSearchAction != null)
                {
                    IsSearch = true;
                }
            }
            else if (Constants.TradeItemDimNames.Contains(cat.DimName))
            {
                // Drops any earlier subscription of this kind before subscribing again.
                if (this.tradeItemClearMessengerSubscriptionToken != null)
                {
                    Messenger.Unsubscribe<TradeItemClearMessage>(this.tradeItemClearMessengerSubscriptionToken);
                    this.tradeItemClearMessengerSubscriptionToken.Dispose();
                    this.tradeItemClearMessengerSubscriptionToken = null;
                }

                this.tradeItemClearMessengerSubscriptionToken = Messenger.Subscribe<TradeItemClearMessage>(tradeItemClearMessage =>
                {
                    // OnTickForTradeItem publishes the clear with this cell as sender. The cell
                    // whose lookup came up empty keeps its typed text while sibling trade-item
                    // cells blank out.
                    if (tradeItemClearMessage.Sender != this)
                    {
                        // The field is written directly so the setter does not restart the timer
                        // and start another lookup.
                        this.val = null;
                        RaisePropertyChanged(() => Value);
                        this.Completed = IsValid();
                    }
                });

                if (this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken != null)
                {
                    Messenger.Unsubscribe<TradeItemsAutoCompleteUpdateMessage>(this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken);
                    this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken.Dispose();
                    this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken = null;
                }

                this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken = Messenger.Subscribe<TradeItemsAutoCompleteUpdateMessage>(tradeItemMessage =>
                {
                    // When another cell changes the list, both list properties are raised again so
                    // the bindings re-read them.
                    if (tradeItemMessage.Sender != this)
                    {
                        RaisePropertyChanged(() => TradeItemsAutoComplete);
                        RaisePropertyChanged(() => SuggestionsAndTradeItemsAutoComplete);
                    }
                });

                IsTradeItemAutoComplete = true;
                valueChangedTimer = Mvx.Resolve<ITimer>();
                valueChangedTimer.Interval = 1000;
                valueChangedTimer.OnTick = OnTickForTradeItem;

                // With a preset value, trade items load once on a background task after one
                // second, passing null instead of the dim name.
                if (!string.IsNullOrEmpty(this.Value))
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(1000);
                        this.ShowProgress = true;
                        var tradeItems = this.getTradeItems?.Invoke(null);
                        // Assigned through the setter, so a single result is auto-selected and
                        // other cells are notified.
                        this.TradeItemsAutoComplete = tradeItems;
                        if (tradeItems == null || !tradeItems.Any())
                        {
                            if (State.CurrentViewModel is BaseQuestionViewModel || State.CurrentViewModel is GridViewModel)
                            {
                                notificator.ShowAlert(String.Format(Translate.GetText("NoItemsFoundText"), cat.DimName));
                            }
                        }

                        this.ShowProgress = false;
                    });
                }
            }
            else if (cat.RelatedIssue != null)
            {
                valueChangedTimer = Mvx.Resolve<ITimer>();
                valueChangedTimer.Interval = DefaultTimerInterval;
                valueChangedTimer.OnTick = OnTickForRelatedIssues;
            }

            if (cat.DependentCategories != null && cat.DependentCategories.Any())
            {
                if (this.dependentCategoriesMessageSubscriptionToken != null)
                {
                    Messenger.Unsubscribe<DependentCategoriesUpdateMessage>(this.dependentCategoriesMessageSubscriptionToken);
                    this.dependentCategoriesMessageSubscriptionToken.Dispose();
                    this.dependentCategoriesMessageSubscriptionToken = null;
                }

                // When any cell publishes a dependent list that contains this category's id, this
                // cell takes that entry's DefaultValue. Otherwise it takes " " for String or "0"
                // for other types, and is marked complete without calling IsValid.
                this.dependentCategoriesMessageSubscriptionToken = Messenger.Subscribe<DependentCategoriesUpdateMessage>(dependentCategoriesMessage =>
                {
                    var item = dependentCategoriesMessage.DependentCategories.FirstOrDefault(x => x.CategoryId == Category.CategoryId.Value);
                    if (item != null)
                    {
                        if (!string.IsNullOrEmpty(item.DefaultValue))
                        {
                            this.val = item.DefaultValue;

                        } else if (this.type == CategoryType.String) {
                            this.val = " ";
                        } else {
                            this.val = "0";
                        }

                        RaisePropertyChanged(() => Value);
                        this.Completed = true;
                    }
                });
            }

            if (cat.CategoryIsMandatory)
            {
                // Mandatory categories start expanded.
                Expanded = true;
            }

            // Final validation runs after all wiring; startValue records the value the cell began
            // with.
            this.Completed = IsValid();
            this.startValue = Value;

            // Any other category type keeps Keyboard at its default enum value.
            switch (type)
            {
                case CategoryType.String:
                    Keyboard = KeyboardType.Default;
                    break;
                case CategoryType.Decimal:
                    Keyboard = KeyboardType.Decimal;
                    break;
                case CategoryType.Number:
                    Keyboard = KeyboardType.Numbers;
                    break;
            }
        }
        #endregion

        public void RefreshTradeItemsAutoComplete()
        {
            // Passes null rather than the dim name; the result goes through the setter, with
            // auto-select and notifications.
            TradeItemsAutoComplete = getTradeItems?.Invoke(null);
        }

        /// <summary>
        /// Decides whether a pending edit may be applied before the text changes. The edit replaces
        /// ReplaceLength characters at StartIndex with AddedValue.
        /// </summary>
        public bool ShouldChangeCharacter(ShouldChangeModel model)
        {
            //number of chars is valid (before + added - replaced) not greater than max length
            if ((this.Value != null ? this.Value.Length : 0) + model.AddedValue.Length - model.ReplaceLength > max)
            {
                return false;
            }

            //number
            if (type == CategoryType.Number)
            {
                var newValue = 0;
                // Only the added fragment must parse as an Int32, so a deletion (empty fragment)
                // passes and a lone "-" is rejected.
                if (!string.IsNullOrEmpty(model.AddedValue) && !Int32.TryParse(model.AddedValue, out newValue))
                {
                    return false;
                }
            }

            //float
            if (type == CategoryType.Decimal)
            {
                // Builds the full resulting text. For example, Value "1.5" with StartIndex 3, no
                // replacement and "2" added gives "1.52".
                string afterNewValue = this.Value != null ? this.Value.Remove(model.StartIndex, model.ReplaceLength) : string.Empty;
                afterNewValue = afterNewValue.Insert(model.StartIndex, model.AddedValue);


                float floatVal = 0;
                // Commas become dots and the text is parsed with en-US rules; a lone "-" and empty
                // text are allowed so the user can start a negative number or clear the field.
                if (afterNewValue != "-" && !float.TryParse(afterNewValue.Replace(",", "."), NumberStyles.Any, new CultureInfo("en-US"), out floatVal) && !string.IsNullOrEmpty(afterNewValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the rules in order and returns false at the first one that fails. An empty value
        /// skips the length check and fails only if the category is required.
        /// </summary>
        public override bool IsValid()
        {
            if (!String.IsNullOrEmpty(Value))
            {
                if (Value.Length < min || Value.Length > max)
                {
                    return false;
                }
            }

            if (String.IsNullOrEmpty(Value) && IsRequired)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Category.DimName))
            {
                // GTIN and SSCC dims must also pass the barcode checks.
                if (Category.DimName == "GTIN" && !BarcodeParser.IsGTIN(this.Value))
                {
                    return false;
                }
                else if (Category.DimName == "SSCC" && !BarcodeParser.IsSSCC(this.Value))
                {
                    return false;
                }
            }

            // A purchase-order value is valid only when it equals AcceptedPurchaseOrder exactly.
            if (Category.DimName == "PurchaseOrder" && this.AcceptedPurchaseOrder != this.val)
            {
                return false;
            }

            if (Category.RequiredSelectItemFromList != null && Category.RequiredSelectItemFromList.Value)
            {
                // With a non-empty suggestion list and selection required, Value must match one
                // suggestion's text exactly, case included.
                if (Category.SuggestionList != null && Category.SuggestionList.Any() && !Category.SuggestionList.Any(x => x.Text == Value))
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(Category.DimName) && Constants.TradeItemDimNames.Contains(Category.DimName))
            {
                if (Category.SuggestionList == null || !Category.SuggestionList.Any())
                {
                    if (Category.RequiredSelectItemFromList != null && Category.RequiredSelectItemFromList.Value)
                    {
                        // Collects each listed trade item's value for this dim; items lacking the
                        // key contribute null.
                        var tradeItemValues = TradeItemsAutoComplete.Select(x => x.GetTradeItemElements().FirstOrDefault(y => y.Key == Category.DimName).Value).ToList();
                        if (tradeItemValues != null && tradeItemValues.Any())
                        {
                            if (!tradeItemValues.Any(x => x == Value))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Trade item with value not selected
                            if (Value != selectedTradeItemValue)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Reached only on success. SendDependentCategories sees the old Completed, so it
            // publishes when the cell passes while still marked incomplete, which is the usual
            // case on the step from incomplete to complete.
            this.SendDependentCategories();

            return true;
        }
        #region Private Methods

        private void OnTickForRelatedIssues()
        {
            // Stopping first makes each tick single-shot until the next Value change restarts it.
            valueChangedTimer.Stop();

            int result;
            // A baseline of zero or null reports nothing, and a current value that is not a number
            // reports nothing.
            if (previousValue != 0 && int.TryParse(this.Value, out result) && previousValue != null)
            {
                if (result < previousValue)
                {
                    Messenger.Publish(new QuickIssueMessage(this, (previousValue - result).ToString()));
                }
            }
        }

        private void OnTickForTradeItem()
        {
            // ShowProgress is reset after the try whether or not the lookup throws.
            valueChangedTimer.Stop();
            this.ShowProgress = true;

            try
            {
                var tradeItems = getTradeItems?.Invoke(Category.DimName);

                this.TradeItemsAutoComplete = tradeItems;
                // An empty or null result alerts only on the question or grid screens and only if
                // something was typed; the clear is published either way.
                if (tradeItems == null || !tradeItems.Any())
                {
                    if (!String.IsNullOrEmpty(this.Value))
                    {
                        if (State.CurrentViewModel is BaseQuestionViewModel || State.CurrentViewModel is GridViewModel)
                        {
                            notificator.ShowAlert(String.Format(Translate.GetText("NoItemsFoundText"), Category.DimName));
                        }
                    }

                    Messenger.Publish(new TradeItemClearMessage(this));
                }
            }
            catch (Exception ex)
            {
            }
            this.ShowProgress = false;
        }

        private void OnTickForPurchaseOrder()
        {
            valueChangedTimer.Stop();
            // Hands the current text to whatever listens for PO validation; the acceptance itself
            // arrives through AcceptedPurchaseOrder.
            Messenger.Publish(new POCategoryValidationMessage(this, this.Value));
        }

        private void SetupSuggestions(Category cat)
        {
            // Suggestions
            if (cat.SuggestionList != null && cat.SuggestionList.Any())
            {
                // Goes through the Suggestions setter, so the list is filtered against the current
                // value.
                this.Suggestions = cat.SuggestionList.Select(x => new CellSugestion(x)).ToList();
            }
        }

        /// <summary>
        /// Any category with a dim name listens for trade-item selections and copies the field that
        /// matches its dim.
        /// </summary>
        private void ParseDimName(Category cat)
        {
            // Dim Name
            if (!string.IsNullOrEmpty(cat.DimName))
            {
                // Subscribe tradeItemMessage
                if (tradeItemMessengerSubscriptionToken != null)
                {
                    Messenger.Unsubscribe<TradeItemSelectedMessage>(tradeItemMessengerSubscriptionToken);
                    tradeItemMessengerSubscriptionToken.Dispose();
                    tradeItemMessengerSubscriptionToken = null;
                }

                tradeItemMessengerSubscriptionToken = Messenger.Subscribe<TradeItemSelectedMessage>(tradeItemMessage =>
                {
                    if (tradeItemMessage.TradeItem.ContainsKey(Category.DimName))
                    {
                        // An SSCC cell is filled only while empty, so an SSCC already entered is
                        // kept.
                        if (Category.DimName != "SSCC" || (Category.DimName == "SSCC" && string.IsNullOrEmpty(this.val)))
                        {
                            this.val = tradeItemMessage.TradeItem.FirstOrDefault(x => x.Key == Category.DimName).Value;

                            if (Category.RequiredSelectItemFromList != null && Category.RequiredSelectItemFromList.Value)
                            {
                                // Remembered so IsValid can accept it when no trade-item list is
                                // present.
                                selectedTradeItemValue = val;
                            }

                            RaisePropertyChanged(() => Value);
                            this.Completed = IsValid();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// With both actions given, the dim name chooses between them, and a dim that is neither
        /// PurchaseOrder nor despatchAdviceIdentification gets none. With only one given, it is
        /// used whatever the dim; IsSearch, though, is set only for those two dims.
        /// </summary>
        private void SetupSearchAction(Category cat, Action onSearchPOAction, Action onSearchDesAdvAction)
        {
            if (onSearchPOAction != null && onSearchDesAdvAction != null)
            {
                // onSearchAction based on dimName of daved
                if (cat.DimName == "PurchaseOrder")
                {
                    this.onSearchAction = onSearchPOAction;
                }
                else if (cat.DimName == "despatchAdviceIdentification")
                {
                    this.onSearchAction = onSearchDesAdvAction;
                }
            }
            else if (onSearchPOAction != null)
            {
                this.onSearchAction = onSearchPOAction;
            }
            else if (onSearchDesAdvAction != null)
            {
                this.onSearchAction = onSearchDesAdvAction;
            }
        }

        private void SendDependentCategories()
        {
            // Publishes only while the cell is not marked completed, so a valid cell that is
            // already complete does not resend its list.
            if (Category.DependentCategories != null && Category.DependentCategories.Any() && !this.Completed)
            {
                // publish depend categories
                Messenger.Publish(new DependentCategoriesUpdateMessage(this.Category.DependentCategories));
            }
        }
        private MvxCommand showDescriptionCommand;

        /// <summary>
        /// Shows the description in an alert with an Ok button; does nothing when there is no
        /// description.
        /// </summary>
        private void OnShowDescription()
        {
            if (!string.IsNullOrEmpty(this.Description))
            {
                notificator.ShowAlert(
                    Translate.GetText("DescriptionTitle"),
                    Description,
                    Translate.GetText("Ok"),
                    null);
            }
        }

        private void ClearSuggestions()
        {
            // Empties the dropdown list and re-raises the combined list so the view closes it.
            SuggestionsAutoComplete = new List<CellSugestion>();
            RaisePropertyChanged(() => SuggestionsAndTradeItemsAutoComplete);
        }

        private void SetSuggestions()
        {
            // Does nothing when the category has no suggestions, leaving the previous dropdown
            // contents in place.
            if (Suggestions != null && Suggestions.Any())
            {
                if (string.IsNullOrEmpty(Value))
                {
                    SuggestionsAutoComplete = new List<CellSugestion>(Suggestions);
                }
                else
                {
                    // Case-insensitive substring match: for example, typing "ab" keeps "Cable" and
                    // drops "Box". An empty value shows every suggestion.
                    var newSuggestions = Suggestions.Where(x => x.Item.Text.ToLower().Contains(Value.ToLower())).ToList();
                    this.SuggestionsAutoComplete = newSuggestions;
                }

                RaisePropertyChanged(() => SuggestionsAndTradeItemsAutoComplete);
            }
        }

        /// <summary>
        /// Reads Value as a YYMMDD date and publishes the configured message when Config.Compare
        /// between that date and now plus the configured days holds with the configured operator.
        /// </summary>
        private void OnBestBeforeDate()
        {
            if (Category.BestBeforeDate != null && !String.IsNullOrEmpty(Value))
            {
                var beforeDate = Category.BestBeforeDate.GetValue<BestBeforeDateValue>();
                if (beforeDate != null && !string.IsNullOrEmpty(beforeDate.Value))
                {
                    int days;
                    if (Int32.TryParse(beforeDate.Value, out days))
                    {
                        string yearStr = String.Empty;
                        string monthStr = String.Empty;
                        string dayStr = String.Empty;

                        // Value is: 200101 - date after first 6 digit 20'01'01/200101010
                        if (Value.Length == 6)
                        {
                            yearStr = "20" + Value.Substring(0, 2);
                            monthStr = Value.Substring(2, 2);
                            dayStr = Value.Substring(4, 2);
                        }
                        else
                        {
                            return;
                        }

                        int year;
                        int.TryParse(yearStr, out year);

                        int month;
                        int.TryParse(monthStr, out month);

                        int day;
                        int.TryParse(dayStr, out day);

                        // Range-checks month and day before constructing the date, so "230230" (30
                        // February) is skipped instead of throwing. A year part that fails to
                        // parse, such as "20ab", leaves year at 0 and is skipped too.
                        if (year != 0 && month > 0 && month <= 12 && day > 0 && day <= DateTime.DaysInMonth(year, month))
                        {
                            DateTime date = new DateTime(year, month, day);

                            if (Config.Compare(date.Ticks, beforeDate.Operator, DateTime.Now.AddDays(days).Ticks))
                            {
                                Messenger.Publish(new BestBeforeDateExpiredMessage(this, beforeDate.Message));
                            }
                        }
                    }
                    else
                    {
                        // A day count that is not an integer is logged as an error and no date
                        // check happens.
                        Logger.Instance.SendLog("Could not parse BestBeforeDate days: " + beforeDate.Value, null, LogType.ERROR);
                    }
                }
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Releases all four possible subscriptions; a token that was never created is null and
        /// skipped, so calling Dispose twice is harmless.
        /// </summary>
        public void Dispose()
        {
            if (this.tradeItemClearMessengerSubscriptionToken != null)
            {
                Messenger.Unsubscribe<TradeItemClearMessage>(this.tradeItemClearMessengerSubscriptionToken);
                this.tradeItemClearMessengerSubscriptionToken.Dispose();
                this.tradeItemClearMessengerSubscriptionToken = null;
            }

            if (this.tradeItemMessengerSubscriptionToken != null)
            {
                Messenger.Unsubscribe<TradeItemSelectedMessage>(this.tradeItemMessengerSubscriptionToken);
                this.tradeItemMessengerSubscriptionToken.Dispose();
                this.tradeItemMessengerSubscriptionToken = null;
            }

            if (this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken != null)
            {
                Messenger.Unsubscribe<TradeItemsAutoCompleteUpdateMessage>(this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken);
                this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken.Dispose();
                this.tradeItemsAutoCompleteUpdateMessageSubscriptionToken = null;
            }

            if (this.dependentCategoriesMessageSubscriptionToken != null)
            {
                Messenger.Unsubscribe<DependentCategoriesUpdateMessage>(this.dependentCategoriesMessageSubscriptionToken);
                this.dependentCategoriesMessageSubscriptionToken.Dispose();
                this.dependentCategoriesMessageSubscriptionToken = null;
            }
        }

        /// <summary>
        /// Stores the callback that focuses this cell. The list kept for moving focus holds only
        /// ICellFocusable cells other than this one, and passing null keeps the previous list.
        /// </summary>
        public void SetFocusAction(Action focusAction, List<object> focusableCells = null)
        {
            this.OnSetFocus = focusAction;

            if (focusableCells != null)
            {
                this.cellsForNextFocus = focusableCells.Where(x => x is ICellFocusable && x != this).ToList();
            }
        }

        #endregion
    }
}
