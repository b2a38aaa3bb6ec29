/*
 * Shows a plan PDF for the current organisation and publishes its local path through FilePath for
 * the view to bind to. LoadData runs once when the screen is created and again each time
 * DownloadFullPlans executes. It resolves the organisation id on first use and keeps it in a field
 * for later loads. It fetches the PDF from the procedures repository only when no local copy
 * exists or a download is forced, then stores it under a name built from that id.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using System;
using System.IO;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class FullPlanViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// The placeholder takes the organisation id, so each organisation gets its own cached
        /// file.
        /// </summary>
        private const string fileName = "fullplan{0}.pdf";

        private IProceduresRepository proceduresRepository;
        private IStoreFile storeFile;
        private string organizationId;
        private string filePath;

        public bool IsLoaded { get; set; }
        /// <summary>
        /// For example, an organisation id of 42 gives fullplan42.pdf.
        /// </summary>
        private string FileName => string.Format(fileName, organizationId);
        public string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                RaisePropertyChanged(() => FilePath);
            }
        }

        public FullPlanViewModel(IProceduresRepository proceduresRepository, IStoreFile storeFile) : base(false)
        {
            this.proceduresRepository = proceduresRepository;
            this.storeFile = storeFile;
        }

        MvxCommand downloadFullPlans;
        public MvxCommand DownloadFullPlans
        {
            get
            {
                // The command is created lazily once, and each execution forces a fresh download
                // instead of reusing the cached file.
                return downloadFullPlans ?? (downloadFullPlans = new MvxCommand(() =>
                {
                    RunInAsync(() => LoadData(true));
                }));
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            IsLoaded = true;
            RunInAsync(() => LoadData());
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            IsLoaded = false;
        }

        private async Task LoadData(bool forceDownload = false)
        {
            ProgressView.Show();
            try
            {
                // The organisation is looked up only while no id is cached, so later loads skip
                // the repository call.
                if (organizationId == null)
                {
                    await GetOrganization();
                }

                if (forceDownload)
                {
                    // Because the copy is removed before fetching, a failed fetch leaves no local
                    // file, and the next normal load will try to fetch again.
                    storeFile.RemoveFile(FileName);
                }

                if (!storeFile.IsFileExists(FileName) || forceDownload)
                {
                    Stream streamData = await proceduresRepository.FetchFullPlans(GetAppVersion(), organizationId);
                    await storeFile.SaveFile(streamData, FileName);
                }

                // Any exception above skips this step, so FilePath keeps its previous value.
                string filePath = storeFile.GetFilePath(FileName);
                FilePath = filePath;
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            // Placed after the catch so the progress view is hidden on success and on error alike.
            ProgressView.Hide();
        }

        private async Task GetOrganization()
        {
            try
            {
                Organisation organization = await organizationRepository.GetOrganization();
                organizationId = organization.OrganisationId.ToString();
            }
            catch (Exception e)
            {
                // The exception is handled here, so LoadData carries on with organizationId still
                // unset and tries again on its next call.
                ExceptionHandler(e);
            }
        }
    }
}
