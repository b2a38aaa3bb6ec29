/*
 * View model for one form cell that takes a QR code or barcode value, either typed or scanned, and
 * checks it against the category's length, GTIN/SSCC and pick-list rules. Cells whose DimName is a
 * trade item dimension coordinate through the static messenger and the shared
 * State.TradeItemsAutoComplete list. Typing restarts a one-second timer, and its tick fetches
 * trade items. A single hit is selected automatically, and the selection message fills every cell
 * whose dimension appears in the chosen item. Clear and update messages keep the other cells'
 * values and lists in step, and Dispose removes the subscriptions.
 */
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.Core {
	public class CellQrcodeBarcodeCategory : CellBaseCategory, IExpanded, ITradeItemsAutoComplete, IDisposable, ICellCategoryComplete, ICellFocusable {
		/// <summary>
		/// Length bounds used by IsValid and the Value setter; min defaults to 0 and max to 5000
		/// when the category gives none.
		/// </summary>
		private int min;
		private int max;
		private INotificator notificator;
		public List<Category> Categories;
		/// <summary>
		/// When true, both scan commands hand off to a PremiumScannerMessage instead of the
		/// built-in ZXing scan.
		/// </summary>
		private bool isPremiumScanner;
		/// <summary>
		/// Created only for trade item dimensions, so the Value setter uses its null check to tell
		/// those cells apart.
		/// </summary>
		private ITimer valueChangedTimer;
		/// <summary>
		/// Left null when the constructor is told to ignore trade item actions, which makes every
		/// lookup yield null.
		/// </summary>
		private Func<string, List<TradeItemResponse>> getTradeItems;
		private MvxSubscriptionToken tradeItemClearMessengerSubscriptionToken;
		private MvxSubscriptionToken tradeItemMessengerSubscriptionToken;
		private MvxSubscriptionToken tradeItemsAutoCompleteUpdateMessageSubscriptionToken;
		private MvxSubscriptionToken dependentCategoriesMessageSubscriptionToken;
		private Action onSearchAction;
		/// <summary>
		/// Value taken from a selected trade item; IsValid accepts it when the suggestion list is
		/// empty and selection from the list is required.
		/// </summary>
		private string selectedTradeItemValue;
		private List<object> cellsForNextFocus;
		/// <summary>
		/// Set once the premium scanner is opened, and never reset, so HasValueChanged reports a
		/// change even if no value came back.
		/// </summary>
		private bool scannerWasOpen;
		public Action OnSetFocus { get; private set; }

		private bool isQrcode;
		public string Title { get; set; }
		public string Description { get; set; }
		public override bool IsRequired { get; set; }
		public bool IsTradeItemAutoComplete { get; set; }
		public bool IsSearch { get; set; }
		public bool IsQrcode {
			get { return isQrcode; }
			set { SetProperty(ref isQrcode, value); }
		}
		private bool completed;
		public bool Completed {
			get { return completed; }
			set { SetProperty(ref completed, value); }
		}
		private bool expanded;
		public bool Expanded {
			get { return expanded; }
			set { SetProperty(ref expanded, value); }
		}
		private bool isReadonly;
		public override bool IsReadonly {
			get { return isReadonly; }
			set { SetProperty(ref isReadonly, value); }
		}
		private bool showProgress;
		public bool ShowProgress {
			get { return showProgress; }
			set { SetProperty(ref showProgress, value); }
		}
		public override Category Category { get; set; }
		private string val;
		public override string Value {
			get { return val; }
			// Every assignment, including the constructor's defVal, passes through here; Category
			// must already be set because it is read on the next lines.
			set {
				SetProperty(ref val, value);
				if (Constants.TradeItemDimNames.Contains(Category.DimName) && valueChangedTimer != null) {
					// Example: with min 5 and the cell completed, shortening the value to "abc"
					// only clears Completed and returns, without validating or restarting the
					// lookup timer.
					if (Completed && (string.IsNullOrEmpty(val) || !string.IsNullOrEmpty(val) && val.Length < min)) {
						Completed = false;
						return;
					}
					Completed = IsValid();
					// Stop then Start debounces typing, so the lookup runs one second after the
					// last change rather than on every keystroke.
					valueChangedTimer.Stop();
					valueChangedTimer.Start();
				} else {
					Completed = IsValid();
				}
			}
		}

		public List<TradeItemResponse> TradeItemsAutoComplete {
			// The list lives in shared State, so every trade item cell reads the same list, while
			// other cells always see an empty one.
			get {
				if (State.TradeItemsAutoComplete == null){
					State.TradeItemsAutoComplete = new List<TradeItemResponse>();
				}
				if (Constants.TradeItemDimNames.Contains(Category.DimName)) {
					return State.TradeItemsAutoComplete;
				}else {
					return new List<TradeItemResponse>();
				}
			}
			private set {
				State.TradeItemsAutoComplete = value;
				RaisePropertyChanged(() => TradeItemsAutoComplete);
				// A fresh non-empty result set forgets the previous selection, so IsValid checks
				// against the new list instead.
				if (State.TradeItemsAutoComplete != null && State.TradeItemsAutoComplete.Any() && !string.IsNullOrEmpty(selectedTradeItemValue)) {
					selectedTradeItemValue = null;
				}

				// Other trade item cells re-raise their own property change on this message, so
				// every cell shows the shared list.
				Messenger.Publish(new TradeItemsAutoCompleteUpdateMessage(this));

				// Exactly one result is selected automatically; clearing the list inside the
				// command sets it back to empty, so this does not repeat.
				if (State.TradeItemsAutoComplete != null && State.TradeItemsAutoComplete.Count == 1) {
					TradeItemSelectionCommand.Execute(State.TradeItemsAutoComplete.FirstOrDefault());
				}
			}
		}

		private MvxCommand<object> tradeItemSelectionCommand;
		public MvxCommand<object> TradeItemSelectionCommand {
			get {
				if (tradeItemSelectionCommand == null) {
					tradeItemSelectionCommand = new MvxCommand<object>((param) => {
						// The selected item is turned into a dimension-name-to-value map that the
						// selection message carries to all cells.
						var result = (param as TradeItemResponse).GetTradeItemElements();
						// When a purchase order is confirmed, the matching despatch advice
						// identification is added to the map.
						if (!string.IsNullOrEmpty(State.PurchaseOrderConfirmed)) {
							var despatchAdviceRepo = Mvx.Resolve<IDespatchAdviceRepository>();
							var purchaseorderRepo = Mvx.Resolve<IPurchaseOrderRepository>();
							var despatchAdvices = despatchAdviceRepo.GetDespatchAdvice(State.PurchaseOrderConfirmed);
							var purchaseOrders = purchaseorderRepo.GetPurchaseOrders(State.PurchaseOrderConfirmed);
							if (despatchAdvices != null && despatchAdvices.Any() && purchaseOrders != null && purchaseOrders.Any() && result.ContainsKey("ExternalTradeItemNo")) {
								var itemNo = result["ExternalTradeItemNo"];
								// The first order line with the same external item number gives
								// the line number; if none is found, despatch advices match on the
								// item alone.
								var lineNumber = purchaseOrders.FirstOrDefault(x => x.ExternalTradeItemNo == itemNo)?.LineNumber;
								var despatchAdvice = despatchAdvices.Where(x => x.TransactionalTradeItem == itemNo && (string.IsNullOrEmpty(lineNumber) || x.PurchaseOrderLineItemNumber == lineNumber)).ToList();
								if (despatchAdvice != null && despatchAdvice.Any()) {
									var despadvIds = despatchAdvice.Select(x => x.DespatchAdviceIdentification).Distinct().ToList();
									// Several matching rows with the same identification raise no
									// alert because of Distinct; only different ones are listed,
									// one per line.
									if (despadvIds.Count > 1) {
										notificator.ShowAlert(Translate.GetText("FoundMultipleShipmentsText") + ":\n" + despadvIds.ListToString("\n"));
									}
									var despadv = despatchAdvice.FirstOrDefault();
									result.Add("despatchAdviceIdentification", despadv.DespatchAdviceIdentification);
								}
							}
						}
						Messenger.Publish(new TradeItemSelectedMessage(this, result));
						// Clearing the list after publishing hides the suggestions and triggers
						// another update message to the other cells.
						TradeItemsAutoComplete = new List<TradeItemResponse>();
						SetFocus();
					});
				}
				return tradeItemSelectionCommand;
			}
		}

		private MvxCommand onSearchCommand;
		public MvxCommand OnSearchCommand {
			get {
				if (onSearchCommand == null) {
					onSearchCommand = new MvxCommand(() => {
						onSearchAction?.Invoke();
					});
				}
				return onSearchCommand;
			}
		}

		private string hint;
		public string Hint {
			get { return hint; }
			set { SetProperty(ref hint, value); }
		}

		public ITranslatePlugin Translate { get; set; }
		private IScanner scanner;
		public IScanner Scanner {
			get {
				if (scanner == null) {
					scanner = Mvx.Resolve<IScanner>();
				}
				return scanner;
			}
		}
		static IMvxMessenger messenger;
		/// <summary>
		/// Lazily resolved once and shared by all instances through the static field.
		/// </summary>
		public static IMvxMessenger Messenger {
			get {
				if (messenger == null) {
					messenger = Mvx.Resolve<IMvxMessenger>();
				}
				return messenger;
			}
		}

		private MvxCommand scanBarCommand;
		public MvxCommand ScanBarCommand {
			get {
				if (scanBarCommand == null) {
					scanBarCommand = new MvxCommand(OnBarScan);
				}
				return scanBarCommand;
			}
		}

		private MvxCommand scanQRCommand;
		public MvxCommand ScanQRCommand {
			get {
				if (scanQRCommand == null) {
					scanQRCommand = new MvxCommand(OnQrScan);
				}
				return scanQRCommand;
			}
		}
		private MvxCommand showDescriptionCommand;
		public MvxCommand ShowDescriptionCommand {
			get {
				if (showDescriptionCommand == null) {
					showDescriptionCommand = new MvxCommand(OnShowDescription);
				}
				return showDescriptionCommand;
			}
		}

		public CellQrcodeBarcodeCategory(Category cat, string defVal, bool isPremiumScanner, List<Category> categories = null, Func<string, List<TradeItemResponse>> getTradeItems = null, Action onSearchAction = null, bool ignoreTradeItemsAction = false) : base() {
			this.isPremiumScanner = isPremiumScanner;
			Category = cat;
			Categories = categories;
			IsRequired = cat.CategoryIsMandatory;
			// MaxSize is used when present; otherwise values up to 5000 characters pass the length
			// check.
			min = cat.MinSize ?? 0;
			max = cat.MaxSize != null ? cat.MaxSize.GetValueOrDefault() : 5000;
			if (!ignoreTradeItemsAction) {
				this.getTradeItems = getTradeItems;
			}
			this.onSearchAction = onSearchAction;
			if (cat.CategoryIsMandatory) {
				Expanded = true;
			}
			// Set before the timer exists, so the default only goes through IsValid here and does
			// not start a debounced lookup.
			Value = defVal;
			Title = cat.CategoryName;
			Description = cat.CategoryDescription;
			notificator = Mvx.Resolve<INotificator>();
			Translate = Mvx.Resolve<ITranslatePlugin>();
			if (cat.CategoryType == CategoryType.QrCode.ToString()) {
				IsQrcode = true;
				Hint = Translate.GetText("QrCodeHint");
			} else {
				IsQrcode = false;
				Hint = Translate.GetText("BarcodeHint");
			}

			if (!string.IsNullOrEmpty(cat.DimName)) {
				if (tradeItemMessengerSubscriptionToken != null) {
					Messenger.Unsubscribe<TradeItemSelectedMessage>(tradeItemMessengerSubscriptionToken);
					tradeItemMessengerSubscriptionToken.Dispose();
					tradeItemMessengerSubscriptionToken = null;
				}
				// This cell also receives its own selection message, because no sender check is
				// made here.
				tradeItemMessengerSubscriptionToken = Messenger.Subscribe<TradeItemSelectedMessage>((tradeItemMessage) => {
					if (tradeItemMessage.TradeItem.ContainsKey(Category.DimName)) {
						// SSCC cells keep a value they already hold; every other dimension is
						// overwritten by the selected item.
						if (Category.DimName != "SSCC" || (Category.DimName == "SSCC" && string.IsNullOrEmpty(val))) {
							// Writes the backing field directly so the Value setter's debounce
							// timer is not restarted by a programmatic fill.
							val = tradeItemMessage.TradeItem.FirstOrDefault(x => x.Key == Category.DimName).Value;
							if (Category.RequiredSelectItemFromList != null && Category.RequiredSelectItemFromList.Value) {
								selectedTradeItemValue = val;
							}
							RaisePropertyChanged(() => Value);
							Completed = IsValid();
						}
					}
				});
			} 

			if(Constants.TradeItemDimNames.Contains(cat.DimName)) {
				if (tradeItemClearMessengerSubscriptionToken != null) {
					Messenger.Unsubscribe<TradeItemClearMessage>(tradeItemClearMessengerSubscriptionToken);
					tradeItemClearMessengerSubscriptionToken.Dispose();
					tradeItemClearMessengerSubscriptionToken = null;
				}
				tradeItemClearMessengerSubscriptionToken = Messenger.Subscribe<TradeItemClearMessage>((tradeItemClearMessage) => {
					// Only clears sent by other cells reset this value, so the cell whose lookup
					// found nothing keeps what was typed.
					if (tradeItemClearMessage.Sender != this) {
						val = null;
						RaisePropertyChanged(() => Value);
						Completed = IsValid();
					}
				});
				
				if (tradeItemsAutoCompleteUpdateMessageSubscriptionToken != null) {
					Messenger.Unsubscribe<TradeItemsAutoCompleteUpdateMessage>(tradeItemsAutoCompleteUpdateMessageSubscriptionToken);
					tradeItemsAutoCompleteUpdateMessageSubscriptionToken.Dispose();
					tradeItemsAutoCompleteUpdateMessageSubscriptionToken = null;
				}
				tradeItemsAutoCompleteUpdateMessageSubscriptionToken = Messenger.Subscribe<TradeItemsAutoCompleteUpdateMessage>((tradeItemMessage) => {
					if (tradeItemMessage.Sender != this) {
						RaisePropertyChanged(() => TradeItemsAutoComplete);
					}
				});

				IsTradeItemAutoComplete = true;
				valueChangedTimer = Mvx.Resolve<ITimer>();
				valueChangedTimer.Interval = 1000;
				// The tick stops the timer first, so each burst of typing triggers a single
				// lookup.
				valueChangedTimer.OnTick = () => {
					valueChangedTimer.Stop();
					ShowProgress = true;
					try {
						var tradeItems = this.getTradeItems?.Invoke(cat.DimName);
						// Assigning through the setter publishes the update and may auto-select a
						// single result.
						TradeItemsAutoComplete = tradeItems;
						// An empty or null result alerts only on question or grid screens and when
						// something was typed. It then tells the other trade item cells to clear.
						if (tradeItems == null || !tradeItems.Any()) {
							if (!string.IsNullOrEmpty(Value)) {
								if (State.CurrentViewModel is BaseQuestionViewModel || State.CurrentViewModel is GridViewModel) {
									notificator.ShowAlert(string.Format(Translate.GetText("NoItemsFoundText"), cat.DimName));
								}
							}

							Messenger.Publish<TradeItemClearMessage>(new TradeItemClearMessage(this));
						} 
					} catch (Exception) {
					}
					ShowProgress = false;
				};
				// A cell created with a default value looks up items once, after one second, on a
				// background task. It passes null as the dimension name, unlike the timer tick.
				if (!string.IsNullOrEmpty(Value)) {
					Task.Run(async () => {
						await Task.Delay(1000);
						ShowProgress = true;
						var tradeItems = this.getTradeItems?.Invoke(null);
						TradeItemsAutoComplete = tradeItems;
						if (tradeItems == null || !tradeItems.Any()) {
							if (State.CurrentViewModel is BaseQuestionViewModel || State.CurrentViewModel is GridViewModel) {
								notificator.ShowAlert(string.Format(Translate.GetText("NoItemsFoundText"), cat.DimName));
							}
						}
						ShowProgress = false;
					});
				}
			}

			if (cat.DependentCategories != null && cat.DependentCategories.Any()) {
				if (dependentCategoriesMessageSubscriptionToken != null) {
					Messenger.Unsubscribe<DependentCategoriesUpdateMessage>(dependentCategoriesMessageSubscriptionToken);
					dependentCategoriesMessageSubscriptionToken.Dispose();
					dependentCategoriesMessageSubscriptionToken = null;
				}
				dependentCategoriesMessageSubscriptionToken = Messenger.Subscribe<DependentCategoriesUpdateMessage>((dependentCategoriesMessage) => {
					// The message lists categories by id; only an entry for this cell's own
					// category changes it.
					var dependentCategory = dependentCategoriesMessage.DependentCategories.FirstOrDefault(x => x.CategoryId == Category.CategoryId.Value);
					if (dependentCategory != null) {
						if (!string.IsNullOrEmpty(dependentCategory.DefaultValue)) {
							val = dependentCategory.DefaultValue;
						} else{
							// A single space makes the value non-empty when the dependent category
							// has no default.
							val = " ";
						}
						RaisePropertyChanged(() => Value);
						// Completed is set directly, without running IsValid on the new value.
						Completed = true;
					}
				});
			}
			// Assigned after defVal has been applied through the Value setter, so it holds the
			// constructed value.
			startValue = Value;
		}

		public override bool HasValueChanged() {
			// Opening the premium scanner counts as a change even when the value itself is
			// unchanged.
			return base.HasValueChanged() || scannerWasOpen;
		}

		/// <summary>
		/// Checks run in order and the first failure returns false. They cover length, then
		/// required, then the GTIN/SSCC format, then membership in the suggestion list, and finally
		/// membership in the trade item results.
		/// </summary>
		public override bool IsValid() {
			if (!string.IsNullOrEmpty(Value)) {
				if (Value.Length < min || Value.Length > max) {
					return false;
				}
			}
			if (string.IsNullOrEmpty(Value)) {
				if (IsRequired) {
					return false;
				}
			}
			// Format checks call the parser for GTIN and SSCC dimensions only; other dimensions
			// skip them.
			if (!string.IsNullOrEmpty(Category.DimName)) {
				if (Category.DimName == "GTIN" && !BarcodeParser.IsGTIN(Value)) {
					return false;
				}
				if (Category.DimName == "SSCC" && !BarcodeParser.IsSSCC(Value)) {
					return false;
				}
			}
			if (Category.RequiredSelectItemFromList != null) {
				if (Category.RequiredSelectItemFromList.Value) {
					if (Category.SuggestionList != null && Category.SuggestionList.Any()) {
						// Example: with suggestions "A" and "B" and required selection, "C" is
						// invalid while "A" passes.
						if (!Category.SuggestionList.Any(x => x.Text == Value)) {
							return false;
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(Category.DimName) && Constants.TradeItemDimNames.Contains(Category.DimName)) {
				if (Category.SuggestionList == null || !Category.SuggestionList.Any()) {
					if (Category.RequiredSelectItemFromList != null) {
						if (Category.RequiredSelectItemFromList.Value) {
							// Each autocomplete result contributes its value for this cell's
							// dimension; a result lacking that key contributes null.
							var texts = TradeItemsAutoComplete.Select(x => x.GetTradeItemElements().FirstOrDefault(y => y.Key == Category.DimName).Value).ToList();
							if (texts != null && texts.Any()) {
								if (!texts.Any(x => x == Value)) {
									return false;
								}
							} else if (Value != selectedTradeItemValue) {
								return false;
							}
						}
					}
				}
			}

			// Reached only when every check passed; this is a side effect of validating.
			SendDependentCategories();

			return true;
		}

		private void SendDependentCategories() {
			if (Category.DependentCategories != null && Category.DependentCategories.Any()) {
				// Callers assign Completed from IsValid afterwards, so Completed here is still the
				// previous state. Dependents are therefore updated when the cell becomes valid,
				// not while it stays valid.
				if (!Completed) {
					Messenger.Publish<DependentCategoriesUpdateMessage>(new DependentCategoriesUpdateMessage(Category.DependentCategories));
				}
			}
		}

		private async void OnQrScan() {
			if (isPremiumScanner) {
				scannerWasOpen = true;
				Messenger.Publish<PremiumScannerMessage>(new PremiumScannerMessage(this));
			} else {
				// A cancelled or empty scan leaves the value unchanged; a result goes through the
				// Value setter, so it is validated and debounced like typing.
				var res = await Scanner.ScanZXing(ScanOption.QRCODE);
				var barcodeRes = res?.ResultText;
				if (!string.IsNullOrEmpty(barcodeRes)) {
					Value = barcodeRes;
				}
			}
		}
		private async void OnBarScan() {
			if (isPremiumScanner) {
				scannerWasOpen = true;
				Messenger.Publish<PremiumScannerMessage>(new PremiumScannerMessage(this));
			} else {
				var res = await Scanner.ScanZXing(ScanOption.BARCODE);
				var barcodeRes = res?.ResultText;
				if (!string.IsNullOrEmpty(barcodeRes)) {
					Value = barcodeRes;
				}
			}
		}

		private void OnShowDescription() {
			if (!string.IsNullOrEmpty(Description)) {
				notificator.ShowAlert(Description, Translate.GetText("Ok"), null);
			}
		}

		private async void SetFocus() {
			try {
				// Waits 500 ms, then focuses the first candidate that is a required category cell
				// with an empty value; cells that are not ICellCategory are skipped.
				if (cellsForNextFocus != null && cellsForNextFocus.Any()) {
					await Task.Delay(500);
					var cellForFocus = cellsForNextFocus.FirstOrDefault(x => {
						var cell = x as ICellCategory;
						return cell != null && cell.IsRequired && string.IsNullOrEmpty(cell.Value);
					});
					if (cellForFocus != null) {
						var cellFocus = cellForFocus as ICellFocusable;
						if (cellFocus != null) {
							if (cellFocus.OnSetFocus != null) {
								cellFocus.OnSetFocus();
							}
						}
					}
				}
			} catch (Exception) {
				//not imporant
			}
		}

		/// <summary>
		/// Stores this cell's own focus action and keeps only other focusable cells as candidates
		/// for the next focus after a selection.
		/// </summary>
		public void SetFocusAction(Action focusAction, List<object> focusableCells = null) {
			OnSetFocus = focusAction;
			if (focusableCells != null) {
				cellsForNextFocus = focusableCells.Where(x => x is ICellFocusable && x != this).ToList();
			}
		}

		/// <summary>
		/// Unsubscribes from the shared static messenger so a discarded cell stops reacting to
		/// other cells' messages; each token is nulled, so a second call does nothing.
		/// </summary>
		public void Dispose() {
			if (tradeItemClearMessengerSubscriptionToken != null) {
				Messenger.Unsubscribe<TradeItemClearMessage>(tradeItemClearMessengerSubscriptionToken);
				tradeItemClearMessengerSubscriptionToken.Dispose();
				tradeItemClearMessengerSubscriptionToken = null;
			}
			if (tradeItemMessengerSubscriptionToken != null) {
				Messenger.Unsubscribe<TradeItemSelectedMessage>(tradeItemMessengerSubscriptionToken);
				tradeItemMessengerSubscriptionToken.Dispose();
				tradeItemMessengerSubscriptionToken = null;
			}
			if (tradeItemsAutoCompleteUpdateMessageSubscriptionToken != null) {
				Messenger.Unsubscribe<TradeItemsAutoCompleteUpdateMessage>(tradeItemsAutoCompleteUpdateMessageSubscriptionToken);
				tradeItemsAutoCompleteUpdateMessageSubscriptionToken.Dispose();
				tradeItemsAutoCompleteUpdateMessageSubscriptionToken = null;
			}
			if (dependentCategoriesMessageSubscriptionToken != null) {
				Messenger.Unsubscribe<DependentCategoriesUpdateMessage>(dependentCategoriesMessageSubscriptionToken);
				dependentCategoriesMessageSubscriptionToken.Dispose();
				dependentCategoriesMessageSubscriptionToken = null;
			}
		}
	}
}
