using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using QuaneTo.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
	/// <summary>
	/// Shared base of the question screens (yes/no, scale, deviation, temperature, table): shows
	/// the question's categories as cells, filled from the saved draft or from the values the
	/// calling screen left in State, and sends the answer. Send(false) checks the required cells
	/// and stores the draft locked; opened from an object's question list the object screen
	/// sends it later, otherwise it becomes a queued transaction at once (an event transaction
	/// for a calendar event). Send(true) keeps an unlocked draft to go on with later.
	/// </summary>
	public class BaseQuestionViewModel : ProjectBaseViewModel
	{
		/// <summary>
		/// Static, so a new question screen drops the previous one's subscriptions: the cells that
		/// publish these messages belong to the screen on top.
		/// </summary>
		private static MvxSubscriptionToken gridAddNewItemMessageToken;
		private static MvxSubscriptionToken mediaElementEditMessageToken;
		private static MvxSubscriptionToken premiumScannerMessageToken;
		private MvxSubscriptionToken refreshDataMessageToken;

		protected long questionId;
		protected long controlId;
		protected long locationId;
		protected long objectId;
		protected long parentControlId;
		protected bool fullChecklistDoneRequired;
		private long issueLoqId;
		protected QuestionDetails question;

		/// <summary>
		/// Taken when navigation arrives, while the calling screen is still the current one.
		/// </summary>
		private bool isOpenedFromObject;
		private EventItem selectedEvent;

		private string title;
		public string Title
		{
			get => title;
			set => SetProperty(ref title, value);
		}

		private List<object> content;
		public List<object> Content
		{
			get => content;
			set => SetProperty(ref content, value);
		}

		private bool isSaveButtonVisible;
		public bool IsSaveButtonVisible
		{
			get => isSaveButtonVisible;
			set => SetProperty(ref isSaveButtonVisible, value);
		}

		private MvxCommand saveCommand;
		public MvxCommand SaveCommand => saveCommand ?? (saveCommand = new MvxCommand(() => Send(true)));

		public BaseQuestionViewModel() : base(false)
		{
		}

		/// <summary>
		/// issueLoqId names the issue question an order line's issue is reported to (0: none).
		/// </summary>
		public void Init(long questionId, long controlId, long locationId, long objectId, long parentControlId, bool isSaveButtonVisible, bool fullChecklistDoneRequired, long issueLoqId = 0)
		{
			this.issueLoqId = issueLoqId;
			this.questionId = questionId;
			this.controlId = controlId;
			this.locationId = locationId;
			this.objectId = objectId;
			this.parentControlId = parentControlId;
			this.fullChecklistDoneRequired = fullChecklistDoneRequired;
			IsSaveButtonVisible = isSaveButtonVisible;
			isOpenedFromObject = State.CurrentViewModel is ObjectViewModel;
			selectedEvent = State.SelectedEvent;
		}

		public override void OnCreate()
		{
			base.OnCreate();
			Messenger.Unsubscribe<GridAddNewItemMessage>(gridAddNewItemMessageToken);
			Messenger.Unsubscribe<MediaElementEditMessage>(mediaElementEditMessageToken);
			Messenger.Unsubscribe<PremiumScannerMessage>(premiumScannerMessageToken);
			gridAddNewItemMessageToken = Messenger.Subscribe<GridAddNewItemMessage>(message => OnGridAddNewItem(message.Sender as CellGridCategory), MvxReference.Strong);
			mediaElementEditMessageToken = Messenger.Subscribe<MediaElementEditMessage>(OnMediaElementEdit, MvxReference.Strong);
			premiumScannerMessageToken = Messenger.Subscribe<PremiumScannerMessage>(OnPremiumScanner, MvxReference.Strong);
			refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>(message =>
			{
				if (message.Sender is GridEntriesViewModel)
				{
					RunInAsync(() => RefreshGrids(Content));
				}
			}, MvxReference.Strong);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Built once; a screen opened from here (grid, gallery, scanner) fills the cells in
			// place and the cells stay.
			if (Content == null)
			{
				RunInAsync(LoadData);
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
		}

		protected virtual async Task LoadData()
		{
			try
			{
				question = await dataRepository.GetQuestion(questionId, locationId, objectId, controlId, parentControlId);
				if (question == null)
				{
					return;
				}

				question.CalculateRequired();
				Title = question.QuestionName;

				var items = new List<object>();
				if (selectedEvent != null && selectedEvent.IsWorkInProgress)
				{
					items.Add(new CellWorkInProgress(selectedEvent.WorkInProgress));
				}
				items.AddRange(GetAdditionalItems(question));
				items.AddRange(await CreateCategoryCells(question.Categories, category => GetStartValue(category, question.Temporary)));
				await RefreshGrids(items);

				if (question.ImageYN)
				{
					items.Add(new CellMediaGallery(question.MandatoryImage, question.NoteYN, question.MandatoryNote, question.Temporary?.Files, question.Temporary?.Note, ProgressView));
				}
				else if (question.NoteYN)
				{
					items.Add(new CellNote(Translate.GetText("Description"), question.MandatoryNote, nameof(Transaction.Note), question.Temporary?.Note));
				}

				if (question.FeedbackRequired)
				{
					items.Add(new CellFeedback(question.FeedbackDefaultText, question.Temporary?.FeedbackRequired ?? question.FeedbackDefaultValue));
				}

				InvokeOnMainThread(() => Content = items);
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// A grid is complete once it has accepted entries; its summary counts them.
		/// </summary>
		private async Task RefreshGrids(List<object> items)
		{
			var entryRepository = Mvx.Resolve<IEntryRepository>();
			foreach (var grid in (items ?? new List<object>()).OfType<CellGridCategory>())
			{
				var entries = await entryRepository.GetEntries(questionId, locationId, objectId, controlId, grid.Category.CategoryId.Value);
				var accepted = entries.Count(x => x.IsAccepted);
				grid.Completed = accepted > 0;
				grid.Summary = new List<GridSummaryItem> { new GridSummaryItem(Translate.GetText("NumberOfItems"), accepted) };
			}
		}

		/// <summary>
		/// Cells a question type shows before the categories, e.g. the scale.
		/// </summary>
		protected virtual List<object> GetAdditionalItems(QuestionDetails question)
		{
			return new List<object>();
		}

		/// <summary>
		/// Writes what the question type answers (Answer, temperature) into the transaction.
		/// </summary>
		protected virtual void FillAdditionalItems(Transaction temp)
		{
		}

		/// <summary>
		/// The draft's answer, else the value the calling screen left for the category's dimension
		/// (a quick issue from an order, then a scanned trade item).
		/// </summary>
		private string GetStartValue(Category category, Temporary temporary)
		{
			return temporary?.Categories?.FirstOrDefault(x => x.CategoryID == category.CategoryId)?.CategoryAnswer
				?? GetStateValue(State.QuickIssueElements, category.DimName)
				?? GetStateValue(State.TradeItemElements, category.DimName);
		}

		/// <summary>
		/// One cell per category, by the category's type, starting with the given value.
		/// </summary>
		protected async Task<List<object>> CreateCategoryCells(List<Category> categories, Func<Category, string> valueOf, bool isReadonly = false)
		{
			var cells = new List<object>();
			if (categories == null)
			{
				return cells;
			}

			var isPremiumScanner = (await organizationRepository.GetOrganization())?.PremiumScanner ?? false;
			foreach (var category in categories)
			{
				var cell = CreateCategoryCell(category, valueOf(category), categories, isPremiumScanner, GetTradeItems);
				if (cell == null)
				{
					Logger.Instance.SendLog("Question " + questionId + ": category " + category.CategoryId + " has an unknown type " + category.CategoryType, null, LogType.Warning);
					continue;
				}
				if (isReadonly)
				{
					cell.IsReadonly = true;
				}
				cells.Add(cell);
			}
			return cells;
		}

		/// <summary>
		/// The cell for a category type; null for a type no cell shows.
		/// </summary>
		internal static CellBaseCategory CreateCategoryCell(Category category, string value, List<Category> categories, bool isPremiumScanner, Func<string, List<TradeItemResponse>> getTradeItems)
		{
			switch (category.CategoryType?.ToUpperInvariant())
			{
				case "STRING":
				case "NUMBER":
				case "DECIMAL":
					return new CellCustomValueCategory(category, value, getTradeItems);
				case "QRCODE":
				case "BARCODE":
					return new CellQrcodeBarcodeCategory(category, value, isPremiumScanner, categories, getTradeItems);
				case "DATE":
				case "TIME":
				case "DATETIME":
					return new CellDateTimeCategory(category, value);
				case "SINGLESELECT":
					return new CellSingleSelectCategory(category, value);
				case "MULTISELECT":
					return new CellMultiSelectCategory(category, value);
				case "RICHTEXT":
					return new CellRichTextCategory(category, value);
				case "INFO":
					return new CellInfoCategory(category, value);
				case "GRID":
					return new CellGridCategory(category, value);
				case "CHECKBOX":
					return new CellCheckBoxCategory(category, value);
				default:
					return null;
			}
		}

		private static string GetStateValue(Dictionary<string, string> values, string dimName)
		{
			string value = null;
			if (values != null && !string.IsNullOrEmpty(dimName))
			{
				values.TryGetValue(dimName, out value);
			}
			return value;
		}

		/// <summary>
		/// Looks up trade items by the trade item fields already filled on the screen; with a
		/// dimension given, by that field alone.
		/// </summary>
		protected List<TradeItemResponse> GetTradeItems(string dimName)
		{
			var values = (Content ?? new List<object>()).OfType<ICellCategory>()
				.Where(x => !string.IsNullOrEmpty(x.Category?.DimName) && !string.IsNullOrEmpty(x.Value))
				.Where(x => dimName == null || x.Category.DimName == dimName)
				.GroupBy(x => x.Category.DimName)
				.ToDictionary(x => x.Key, x => x.First().Value);
			if (!values.Any())
			{
				return new List<TradeItemResponse>();
			}

			var organisation = organizationRepository.GetOrganization().Result;
			return Mvx.Resolve<IBarcodeRepository>().SearchProducts(organisation.OrganisationId, GetAppVersion(),
				GetStateValue(values, "GTIN"), GetStateValue(values, "ExternalTradeItemNo"), GetStateValue(values, "TradeItemName"),
				GetStateValue(values, "PackagingLevel"), GetStateValue(values, "Supplier")).Result;
		}

		/// <summary>
		/// The names of the required cells still empty or invalid.
		/// </summary>
		protected virtual List<string> GetMissingFields()
		{
			var missing = new List<string>();
			foreach (var item in Content ?? new List<object>())
			{
				if (item is ICellCategory category && !category.IsValid())
				{
					missing.Add(category.Category.CategoryName);
				}
				else if (item is CellNote note && !note.Completed)
				{
					missing.Add(note.Label);
				}
				else if (item is CellMediaGallery gallery && (!gallery.IsCompleted || !gallery.IsNoteCompleted))
				{
					missing.Add(question.QuestionName);
				}
				else if (item is IValidate validate && !(item is ICellCategory) && !validate.IsValid())
				{
					missing.Add(question.QuestionName);
				}
			}
			return missing;
		}

		protected async void Send(bool onlySave)
		{
			if (question == null || ProgressView.IsShown)
			{
				return;
			}

			if (!onlySave)
			{
				var missing = GetMissingFields();
				if (missing.Any())
				{
					Notificator.ShowAlert(Translate.GetText("EnterMissingFieldsText") + "\n" + missing.ListToString("\n"), Translate.GetText("Ok"), null);
					return;
				}
			}

			ProgressView.Show();
			try
			{
				var temporary = question.Temporary ?? new Temporary();
				temporary.QuestionsId = question.QuestionsID;
				temporary.ObjectId = objectId;
				temporary.LocationId = locationId;
				temporary.ControlId = controlId;
				temporary.QuestionType = question.QuestionType;
				temporary.Answer = State.QuestionAnswer?.ToString().ToLower();
				temporary.IssueLoqId = issueLoqId != 0 ? issueLoqId : (long?)null;
				temporary.Categories = await GetCategoryAnswers(!onlySave);
				temporary.Files = new List<TransactionFile>();
				foreach (var item in Content)
				{
					if (item is CellMediaGallery gallery)
					{
						temporary.Files = gallery.Items.Where(x => !x.IsEmpty).Select(x => new TransactionFile { Path = x.File.Name, IsMovie = x.File.IsMovie }).ToList();
						temporary.Note = gallery.Information;
					}
					else if (item is CellNote note)
					{
						temporary.Note = note.Value;
					}
					else if (item is CellFeedback feedback)
					{
						temporary.FeedbackRequired = feedback.Value;
					}
				}
				FillAdditionalItems(temporary);
				temporary.CalculateCompletedElements(question);
				temporary.IsLocked = !onlySave;
				temporaryRepository.SaveTemporary(temporary);

				if (!onlySave && !isOpenedFromObject)
				{
					CreateTransaction(temporary);
				}

				Messenger.Publish(new RefreshDataMessage(this));
				State.QuickIssueElements = null;
				State.QuestionAnswer = null;
				InvokeOnMainThread(() => base.OnBack());
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
			finally
			{
				ProgressView.Hide();
			}
		}

		/// <summary>
		/// The answers of the category cells. A grid category carries the rows of its entries;
		/// when the answer is locked the entries' own drafts are dropped, their rows now live in
		/// the question's draft.
		/// </summary>
		private async Task<List<TransactionCategory>> GetCategoryAnswers(bool isLocked)
		{
			var answers = new List<TransactionCategory>();
			foreach (var cell in Content.OfType<ICellCategory>())
			{
				var answer = ToTransactionCategory(cell);

				if (cell is CellGridCategory)
				{
					answer.GridCategories = new GridCategories();
					var entryRepository = Mvx.Resolve<IEntryRepository>();
					var entries = await entryRepository.GetEntries(questionId, locationId, objectId, controlId, cell.Category.CategoryId.Value);
					foreach (var entry in entries.Where(x => x.IsAccepted))
					{
						foreach (var entryTemporary in temporaryRepository.GetTemporaries(objectId, locationId, controlId, entry.Guid))
						{
							foreach (var column in entryTemporary.Categories ?? new List<TransactionCategory>())
							{
								answer.GridCategories.InsertElement(column.CategoryID.ToString(), column.CategoryAnswer);
							}
							if (isLocked)
							{
								temporaryRepository.ClearTemporary(entryTemporary.Guid);
							}
						}
					}
					// The rows are stored as JSON; the upload reads them back from there.
					answer.GridCategories.JsonElements = JsonConvert.SerializeObject(answer.GridCategories.Elements);
					if (isLocked)
					{
						entryRepository.ClearEntries(questionId, locationId, objectId, controlId, cell.Category.CategoryId.Value);
					}
				}
				answers.Add(answer);
			}
			return answers;
		}

		private static TransactionCategory ToTransactionCategory(ICellCategory cell)
		{
			return new TransactionCategory
			{
				CategoryID = (int?)cell.Category.CategoryId,
				CategoryAnswer = cell is CellInfoCategory ? null : cell.Value,
				WasMandatory = cell.Category.CategoryIsMandatory,
				IsValid = cell.IsValid()
			};
		}

		/// <summary>
		/// A calendar event's answer becomes an event transaction and marks the event; any other
		/// answer becomes a transaction of the object.
		/// </summary>
		private void CreateTransaction(Temporary temporary)
		{
			var deviceId = deviceInfo.ID;
			if (selectedEvent != null && selectedEvent.Item.EventInstanceID.HasValue)
			{
				var workInProgress = Content.OfType<CellWorkInProgress>().FirstOrDefault()?.Value ?? false;
				transactionRepository.TryCreateEventTransactionsFromTemporary(objectId, locationId, controlId, deviceId, selectedEvent.Item.EventInstanceID.Value,
					question.QuestionType, workInProgress, selectedEvent.IsWorkInProgress);
				if (selectedEvent.Item.ID.HasValue)
				{
					eventRepository.UpdateEvent(selectedEvent.Item.ID.Value, temporary.Answer, workInProgress);
				}
				State.SelectedEvent = null;
			}
			else
			{
				transactionRepository.TryCreateTransactionsFromTemporary(objectId, locationId, controlId, deviceId, question.QuestionType);
			}
			UpdateTransactionsToSync();
		}

		/// <summary>
		/// Leaving with changed cells asks first; "Yes" leaves without saving.
		/// </summary>
		protected override void OnBack()
		{
			if (Content != null && Content.OfType<IValueChangeTracker>().Any(x => x.HasValueChanged()))
			{
				Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () => base.OnBack());
			}
			else
			{
				base.OnBack();
			}
		}

		private void OnGridAddNewItem(CellGridCategory cell)
		{
			if (cell?.Category?.CategoryId == null)
			{
				return;
			}

			GalnolioShowViewModel<GridEntriesViewModel>(new
			{
				questionId,
				controlId,
				locationId,
				objectId,
				categoryId = cell.Category.CategoryId.Value,
				parentControlId
			});
		}

		private void OnMediaElementEdit(MediaElementEditMessage message)
		{
			State.MediaElelmentsList = message.mediaElementsList;
			State.SelectedMediaElement = message.mediaElelemnt;
			GalnolioShowViewModel<MediaGalleryViewModel>();
		}

		/// <summary>
		/// Opens the premium scanner with the question's categories as the label template; its
		/// result fills the barcode cell that asked, and its labels can be sent as answers of this
		/// question.
		/// </summary>
		private void OnPremiumScanner(PremiumScannerMessage message)
		{
			State.QrcodeBarcodeCategoryToFill = message.Sender as CellQrcodeBarcodeCategory;
			State.PremiumScannerCategories = message.Categories?
				.Select(x => new ScannerCategory(x.CategoryId, x.DimName, x, x.CategoryIsMandatory, GetStateValue(State.QuickIssueElements, x.DimName)))
				.ToList();
			State.ScannerQuestionForQuickTransaction = question;
			State.ScannerTemporaryForQuickTransaction = new Temporary
			{
				QuestionsId = question.QuestionsID,
				ObjectId = objectId,
				LocationId = locationId,
				ControlId = controlId,
				QuestionType = question.QuestionType,
				Categories = Content.OfType<ICellCategory>().Select(ToTransactionCategory).ToList(),
				Files = new List<TransactionFile>()
			};
			GalnolioShowViewModel<PremiumScannerViewModel>();
		}
	}
}
