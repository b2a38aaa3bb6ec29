/*
 * Loads the organisation's report types from the local store and shows them in Content as cells
 * sorted by name, fetching them from the server once when the store is empty. OnCreate starts the
 * local load with reload allowed. SyncData fetches the types, clears the cached procedures and
 * reloads with reload turned off, so an empty result after a fetch shows an alert instead of
 * looping. Selecting a cell opens ProceduresViewModel for that type, and navigationInProgress
 * blocks further selections until OnResume clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
	/// <summary>
	/// Lists report types; picking one opens ProceduresViewModel for that type.
	/// </summary>
	public class ReportTypeSelectionViewModel : ProjectBaseViewModel
	{
		private readonly IProceduresRepository proceduresRepository;
		private List<CellProcedure> allControls;

		private Organisation organisation;
		/// <summary>
		/// Set when a navigation starts and cleared in OnResume; while it is set, SelectionCommand
		/// cannot execute and OnSelection returns early.
		/// </summary>
		private bool navigationInProgress;
		public bool IsLoaded { get; set; }

		public string Title => this.Translate.GetText("Procedures");

		List<CellProcedure> content;
		public List<CellProcedure> Content
		{
			get => this.content;
			set => this.SetProperty(ref this.content, value);
		}

		MvxCommand<CellProcedure> selectionCommand;
		/// <summary>
		/// CanExecute is false while the view model is busy or a navigation is pending, so the view
		/// can disable cells during that time.
		/// </summary>
		public MvxCommand<CellProcedure> SelectionCommand
			=> this.selectionCommand ?? (
				this.selectionCommand = this.selectionCommand = new MvxCommand<CellProcedure>(
					this.OnSelection,
					(CellProcedure procedure) => !this.IsBusy && !this.navigationInProgress));

		MvxAsyncCommand syncDataCommand;
		public MvxAsyncCommand SyncDataCommand
			=> this.syncDataCommand ?? (this.syncDataCommand = new MvxAsyncCommand(this.SyncData));

		public ReportTypeSelectionViewModel(
			IReportTypesRepository reportTypesRepository,
			IProceduresRepository proceduresRepository) : base(false)
		{
			this.proceduresRepository = proceduresRepository;
			this.reportTypesRepository = reportTypesRepository;
		}

		public override void OnCreate()
		{
			base.OnCreate();

			IsLoaded = true;

			this.RunInAsync(() => LoadTypesLocally(true));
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
		}

		async Task SyncData()
			=> await ExecuteIfNotBusy(async () =>
			{
				try
				{
					this.ProgressView.Show();

					if (this.organisation == null)
					{
						var organisation = await this.organizationRepository.GetOrganization().ConfigureAwait(false);
						this.organisation = organisation;
					}

					await this.reportTypesRepository.FetchReportTypes(GetAppVersion(), this.organisation.OrganisationId.ToString());
					// New report types can change which procedures apply, so cached procedures are
					// cleared before reloading.
					this.proceduresRepository.ClearData();
					await LoadTypesLocally(false).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					ExceptionHandler(ex);
					// Hidden here only on failure; on success LoadTypesLocally hides it in its
					// finally.
					this.ProgressView.Hide();
				}
			});

		async Task LoadTypesLocally(bool withReloadIfNeeded = false)
		{
			// The progress view is shown before the try, and the finally hides it on every path,
			// including both early returns for an empty list.
			this.ProgressView.Show();
			try
			{
				if (this.organisation == null)
				{
					this.organisation = await this.organizationRepository.GetOrganization();
				}

				// Report types are read per organisation, so organisation must be loaded first; if
				// it is still null, this throws and the error goes to ExceptionHandler.
				List<ReportType> procedures = await this.reportTypesRepository.GetReportTypes(this.organisation.OrganisationId);

				if (procedures.Count == 0)
				{
					if (withReloadIfNeeded)
					{
						// Only the first load may start a server fetch; that fetch reloads with
						// false, so an empty result after it shows an alert and does not loop.
						await SyncData().ConfigureAwait(false);
						return;
					}
					Notificator.ShowAlert(
						this.Translate.GetText("Error"),
						this.Translate.GetText("InformationNotAvailable"),
						this.Translate.GetText("Ok"));
					return;
				}

				// Each report type becomes one cell bound to SelectionCommand; allControls keeps
				// the sorted list that Content shows.
				this.allControls = procedures
					.Select(x => new CellProcedure(x, this.SelectionCommand))
					.OrderBy(x => x.Name)
					.ToList();
				this.Content = this.allControls;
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

		void OnSelection(CellProcedure item)
			=> ExecuteIfNotBusy(() =>
			{
				if (this.navigationInProgress)
				{
					return;
				}

				this.navigationInProgress = true;
				// The property names match the parameters of ProceduresViewModel.Init, so the
				// cell's Id arrives as reportType and its Name as title.
				ShowViewModel<ProceduresViewModel>(new
				{
					reportType = item.Id,
					title = item.Name
				});
			});
	}
}
