/*
 * Shows a searchable, nested list of report procedures for one report type, and lets the user open
 * a procedure's detail page or download and open its PDF. Init stores the report type and title,
 * and OnCreate then starts loading and subscribes to search messages. Loading reads procedures
 * from the repository; if none come back, it fetches them once and reads again. It then builds
 * top-level cells whose inner lists hold child cells grouped by parent document id. Each change to
 * the search text, typed or received by message, runs a 300 ms debounced filter over the full cell
 * list and replaces Content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
	public class ProceduresViewModel : ProjectBaseViewModel
	{
		/// <summary>
		/// Static, so it is shared by every instance: a new instance removes the previous
		/// instance's subscription before adding its own. The strong reference keeps the handler
		/// alive until it is unsubscribed.
		/// </summary>
		private static MvxSubscriptionToken searchChangedOnSubpageMessageToken;

		private readonly object lockSearchObject = new object();

		private readonly IProceduresRepository proceduresRepository;
		private readonly IStoreFile storeFile;
		/// <summary>
		/// The full, unfiltered cell list; Content holds either this same list or a filtered
		/// projection of it.
		/// </summary>
		private List<CellProcedure> allControls;

		private long reportType;
		private Organisation organisation;

		private CancellationTokenSource cts;
		/// <summary>
		/// Blocks repeated taps from opening several detail pages; it is cleared in OnResume when
		/// this page shows again.
		/// </summary>
		private bool navigationInProgress;
		private string searchText = string.Empty;
		private string title;
		public bool IsLoaded { get; set; }

		public string Title
		{
			get => this.title;
			set => this.SetProperty(ref this.title, value);
		}

		List<CellProcedure> content;
		public List<CellProcedure> Content
		{
			get => this.content;
			set => this.SetProperty(ref this.content, value);
		}

		public string SearchText
		{
			get => this.searchText;
			set
			{
				this.SetProperty(ref this.searchText, value);
				// Runs even when the value is unchanged, so every assignment, including from the
				// messenger, restarts the debounce.
				this.RunInAsync(Search);
			}
		}

		MvxCommand<CellProcedure> selectionCommand;
		public MvxCommand<CellProcedure> SelectionCommand
			=> this.selectionCommand ?? (this.selectionCommand = new MvxCommand<CellProcedure>(OnSelection));

		MvxAsyncCommand syncDataCommand;
		public MvxAsyncCommand SyncDataCommand
			=> this.syncDataCommand ?? (this.syncDataCommand = new MvxAsyncCommand(SyncData));

		public ProceduresViewModel(IProceduresRepository proceduresRepository, IStoreFile storeFile) : base(false)
		{
			this.proceduresRepository = proceduresRepository;
			this.storeFile = storeFile;
		}

		public void Init(long reportType, string title)
		{
			this.reportType = reportType;
			// Assigned to the field directly, so no change notification is raised; it is expected
			// before the view binds.
			this.title = title;
		}

		public override void OnCreate()
		{
			base.OnCreate();

			IsLoaded = true;

			// Started before the subscription below and not awaited, so search messages can arrive
			// while the list is still empty.
			this.RunInAsync(LoadData);

			if (searchChangedOnSubpageMessageToken != null && this.Messenger.HasSubscriptionsFor<SearchChangedMessage>())
			{
				this.Messenger.Unsubscribe<SearchChangedMessage>(searchChangedOnSubpageMessageToken);
			}

			searchChangedOnSubpageMessageToken = this.Messenger.Subscribe<SearchChangedMessage>(message =>
			{
				this.SearchText = message.SearchText;

			}, MvvmCross.Plugins.Messenger.MvxReference.Strong);
		}

		public override void OnResume()
		{
			base.OnResume();

			this.navigationInProgress = false;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			IsLoaded = false;

			if (searchChangedOnSubpageMessageToken != null && this.Messenger.HasSubscriptionsFor<SearchChangedMessage>())
			{
				this.Messenger.Unsubscribe<SearchChangedMessage>(searchChangedOnSubpageMessageToken);
			}
		}

		/// <summary>
		/// Exceptions are handled here because an async void method returns no task through which a
		/// caller could observe them.
		/// </summary>
		async void LoadData()
		{
			try
			{
				if (this.organisation == null)
				{
					this.organisation = await this.organizationRepository.GetOrganization();
				}

				// True allows one fetch when the store is empty; SyncData reloads with false, so
				// an empty store after fetching shows an alert instead of looping.
				await LoadProcedures(true);
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
		}

		async Task SyncData()
			=> await ExecuteIfNotBusy(async () =>
			{
				try
				{
					this.ProgressView.Show();
					await this.proceduresRepository.FetchProcedures(this.reportType, GetAppVersion(), this.organisation.OrganisationId.ToString()).ConfigureAwait(false);
					await LoadProcedures(false).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					ExceptionHandler(ex);
					// Hidden here only on failure; on success the finally block in LoadProcedures
					// hides it.
					this.ProgressView.Hide();
				}
			});

		async Task LoadProcedures(bool withReloadIfNeeded = false)
		{
			try
			{
				this.ProgressView.Show();

				var procedures = await this.proceduresRepository.GetProcedures(this.reportType).ConfigureAwait(false);
				if (procedures.Count == 0)
				{
					if (withReloadIfNeeded)
					{
						await SyncData().ConfigureAwait(false);
						return;
					}
					Notificator.ShowAlert(
						this.Translate.GetText("Error"),
						this.Translate.GetText("InformationNotAvailable"),
						this.Translate.GetText("Ok"));
					return;
				}

				this.LoadData(procedures);
			}
			catch (Exception ex)
			{
				ExceptionHandler(ex);
			}
			finally
			{
				this.ProgressView.Hide();
			}
		}

		async void OnLoadPdf(Report report)
		{
			await ExecuteIfNotBusy(async () =>
			{
				try
				{
					this.ProgressView.Show();
					// Path separators are stripped so the title cannot form a path, e.g. title
					// "A/B" with id 7 gives "AB_7.pdf".
					var fileName = $"{report.RoutineTitle}_{report.ReportDocumentId}.pdf".Replace("/", "").Replace("\\", "");

					if (this.organisation == null)
					{
						this.organisation = await this.organizationRepository.GetOrganization();
					}
					var file = await this.proceduresRepository.GetPdfFile(this.organisation?.OrganisationId.ToString(), report.ReportTypeId, report.ReportDocumentId, GetAppVersion());
					// Removing first makes the saved download replace any earlier copy with the
					// same name.
					this.storeFile.RemoveFile(fileName, true);

					var _ = this.storeFile.IsFileExists(fileName, true);

					await this.storeFile.SaveFile(file, fileName, true);

					var path = this.storeFile.GetFilePath(fileName, true);
					this.fileService.OpenFile(path);
				}
				catch (Exception ex)
				{
					ExceptionHandler(ex);
				}
				finally
				{
					this.ProgressView.Hide();
				}
			});
		}

		/// <summary>
		/// Callback for a child cell collapsing: it removes the given items by id from the flat
		/// inner list of the expanded top-level cell that contains parentId.
		/// </summary>
		void HideObjectsFromList(List<CellProcedure> items, long parentId)
		{
			if (items.Count == 0)
			{
				return;
			}

			foreach (var item in items)
			{
				if (item.Expanded)
				{
					item.SelectionCommand.Execute();
				}
			}

			// Only expanded top-level cells are searched, because their inner list holds every
			// visible descendant in one flat list.
			var cell = this.content?.FirstOrDefault(x => x.Expanded && x.InnerObjects.Exists(cell => cell.Id == parentId));

			if (cell == null)
			{
				return;
			}

			var ids = items.Select(x => x.Id);
			cell.InnerObjects.RemoveAll(x => ids.Contains(x.Id));
		}

		void ShowObjectsOnList(List<CellProcedure> items, long parentId)
		{
			if (items.Count == 0)
			{
				return;
			}

			var cell = this.content?.FirstOrDefault(x => x.Expanded && x.InnerObjects.Exists(cell => cell.Id == parentId));
			if (cell == null)
			{
				return;
			}

			// Children go right after their parent, e.g. inner [A, B, C] with parent B and items
			// [B1, B2] becomes [A, B, B1, B2, C].
			var index = cell.InnerObjects.FindIndex(x => x.Id == parentId);
			if (index >= 0)
			{
				cell.InnerObjects.InsertRange(index + 1, items);
			}
		}

		async void Search()
		{
			try
			{
				lock (this.lockSearchObject)
				{
					// Cancelling the previous token drops its pending continuation, so only the
					// last call within 300 ms filters; the resulting cancellation surfaces at the
					// await and is caught below.
					this.cts?.Cancel();
					this.cts?.Dispose();

					this.cts = new CancellationTokenSource();
				}

				await Task.Delay(300)
					.ContinueWith(t =>
					{
						// Reads the property when the delay ends, so the newest text is used.
						if (string.IsNullOrWhiteSpace(this.SearchText))
						{
							this.Content = this.allControls;
							return;
						}

						var result = this.allControls?.Select(x => x.GetProceduresThatContainsText(this.SearchText))
							.Where(x => x != null)
							.ToList() ?? new List<CellProcedure>();
						this.Content = result;
					}, this.cts.Token);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		void OnSelection(CellProcedure item)
		{
			ExecuteIfNotBusy(() =>
			{
				// Null items and taps made while a navigation is pending are ignored.
				if (item == null || this.navigationInProgress)
				{
					return;
				}

				this.navigationInProgress = true;
				ShowViewModel<ProcedureDetailViewModel>(new
				{
					reportDocumentId = item.Report.ReportDocumentId,
					searchText = this.SearchText
				});
			});
		}

		/// <summary>
		/// Groups every report that has a parent into child cells keyed by parent id; root reports
		/// are skipped. Reports 1 (no parent), 2 (parent 1) and 3 (parent 2) give {1: [cell 2], 2:
		/// [cell 3]}.
		/// </summary>
		Dictionary<long, List<CellSubProcedure>> LoadAllInnerObjects(List<Report> allReports)
		{
			var innerReports = new Dictionary<long, List<CellSubProcedure>>();
			foreach (var report in allReports)
			{
				if (report.ParentReportDocumentId != null)
				{
					long parentReportId = report.ParentReportDocumentId.Value;

					if (!innerReports.ContainsKey(parentReportId))
					{
						innerReports.Add(parentReportId, new List<CellSubProcedure>());
					}

					innerReports[parentReportId].Add(new CellSubProcedure(
						report,
						this.ShowObjectsOnList,
						this.HideObjectsFromList,
						this.SelectionCommand));
				}
			}

			return innerReports;
		}

		/// <summary>
		/// Gives each child cell the list keyed by its own id, so in that example cell 2 receives
		/// [cell 3], allowing any depth.
		/// </summary>
		internal static void CreateHierarchy(Dictionary<long, List<CellSubProcedure>> allInnerObjects, Dictionary<long, Report> allReports)
		{
			var flattedList = allInnerObjects.Values.SelectMany(x => x);
			foreach (var item in flattedList)
			{
				if (allInnerObjects.ContainsKey(item.Id))
				{
					item.AddInnerObject(allInnerObjects[item.Id]);
				}
			}
		}

		void LoadData(List<Report> procedures)
		{
			this.allControls = new List<CellProcedure>();

			var allInnerObjects = LoadAllInnerObjects(procedures);
			// ToDictionary throws if two reports share a ReportDocumentId.
			var allReports = procedures.ToDictionary(x => x.ReportDocumentId);

			CreateHierarchy(allInnerObjects, allReports);

			foreach (var parentReport in procedures.Where(x => x.ParentReportDocumentId == null))
			{
				var childObjects = new List<CellProcedure>();

				if (allInnerObjects.ContainsKey(parentReport.ReportDocumentId))
				{
					// Copies the cached list as CellProcedure, which compiles only because
					// CellSubProcedure derives from CellProcedure.
					childObjects = allInnerObjects[parentReport.ReportDocumentId].ToList<CellProcedure>();
				}

				this.allControls.Add(new CellProcedure(
					parentReport,
					this.SelectionCommand,
					OnLoadPdf)
				{
					InnerObjects = childObjects.OrderBy(x => x.Name, new StringNumberComparer()).ToList()
				});
			}

			this.allControls = this.allControls
				.OrderBy(x => x.Name, new StringNumberComparer())
				.ToList();

			// Content and allControls share one list until a search assigns a filtered one.
			this.Content = this.allControls;
		}
	}
}
