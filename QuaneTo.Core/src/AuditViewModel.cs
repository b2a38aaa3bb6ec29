/*
 * Lists the organization's audits, split into open and finished, with text search, pull-to-refresh
 * and a badge for comment and report transactions still waiting to be sent. LoadData is the one
 * path that fills AuditList: it reads the audits stored locally, downloads them when none are
 * stored, filters them by the selected type and appends them on the main thread. Filter changes,
 * searches, refreshes and State.AuditListNeedsRefresh all replace AuditList with a new collection
 * before loading. A load whose target collection was replaced in the meantime drops its results.
 * Selecting an audit stores a fresh copy in State.SelectedAudit, which the detail and comment
 * screens read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using ITimer = Galnolio.MvvmCross.Core.ITimer;

namespace QuaneTo.Core
{
    public partial class AuditViewModel : ProjectBaseViewModel
    {
        private const int PAGE_SIZE = 20;
        private int organizationId;
        private int currentLoadedPage;
        private Warehouse warehouse;
        private long userId;
        private readonly IDeviceInformation deviceInformation;
        readonly ITimer searchTimer;
        readonly IAuditRepository auditRepository;
        /// <summary>
        /// Allows one LoadData at a time; a second load blocks its background thread until the
        /// first one releases the semaphore in its finally block.
        /// </summary>
        private Semaphore loadingSemaphore = new Semaphore(1, 1);
        private static MvxSubscriptionToken loadNexPageMessageMessageToken;
        
        /// <summary>
        /// RefreshAuditTransactionCount caches the count here; SendAuditTransactions sends nothing
        /// while it is 0.
        /// </summary>
        private int auditTransactionsCount = 0;
        private List<AuditFilterModel> filterTypeList;
        private AuditFilterModel selectedFilterType;
        private ObservableCollection<AuditModel> auditList = new ObservableCollection<AuditModel>();

        private bool isSearch;
        private bool isSearchOpen;
        private bool hasNextPage;
        private string searchText;
        private bool isRefreshing;
        /// <summary>
        /// Static, and paired with State.IsAuditSyncInProgress, so the sync animation state
        /// outlives a single instance of this screen.
        /// </summary>
        private static bool isAuditAnimating;
        private bool auditSyncInfoVisible;
        private string auditSyncNumber;
        
        public List<AuditFilterModel> FilterTypeList
        {
            get => filterTypeList;
            set => SetProperty(ref filterTypeList, value);
        }

        public AuditFilterModel SelectedFilterType
        {
            get => selectedFilterType;
            // The first assignment, made while the field is still null, only stores the value.
            // After that, a different value resets the list and reloads it, and choosing the
            // current filter again does nothing.
            set
            {
                if (selectedFilterType == null)
                {
                    SetProperty(ref selectedFilterType, value);
                    return;
                }
                
                if (value != selectedFilterType)
                {
                    
                    currentLoadedPage = 0;
                    SetProperty(ref selectedFilterType, value);
                    AuditList = new ObservableCollection<AuditModel>();
                    RunInAsync(LoadData);
                }
            }
        }

        public ObservableCollection<AuditModel> AuditList
        {
            get => auditList;
            set => SetProperty(ref auditList, value);
        }

        public bool IsSearch
        {
            get => isSearch;
            set => SetProperty(ref isSearch, value);
        }

        public bool IsSearchOpen
        {
            get => isSearchOpen;
            set => SetProperty(ref isSearchOpen, value);
        }
        
        public bool HasNextPage
        {
            get => hasNextPage;
            set => SetProperty(ref hasNextPage, value);
        }
        
        public string SearchText
        {
            get => searchText;
            set
            {
                // Decides between an immediate search and the debounce timer. Going from empty to
                // two or more characters, or a length change of more than one, such as a paste or
                // a clear, searches at once. For example, "ab" to "abcd" differs by 2 and searches
                // now, while "abc" to "abcd" differs by 1 and restarts the timer.
                var requireSearch = false;
                if (String.IsNullOrEmpty(searchText) && !String.IsNullOrEmpty(value) && value.Length > 1 ||
                    searchText != null && value != null && Math.Abs(value.Length - searchText.Length) > 1)
                {
                    requireSearch = true;
                }
                    
                SetProperty(ref searchText, value);

                // Stopping the timer first means each keystroke restarts the wait, so a
                // timer-driven search runs only after typing pauses for a full interval.
                searchTimer.Stop();
                if (requireSearch)
                {
                    SearchTimerAction();
                }
                else
                {
                    searchTimer.Start();
                }
            }
        }
        
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing); 
            }
        }
        
        public bool IsAuditAnimating
        {
            get
            {
                return isAuditAnimating;
            }
            set
            {
                // Also writes State.IsAuditSyncInProgress, so OnResume on any instance can bring
                // the animation in line with a sync that is still running.
                State.IsAuditSyncInProgress = value;
                isAuditAnimating = value;
                RaisePropertyChanged(() => IsAuditAnimating);
            }
        }
        
        public bool AuditSyncInfoVisible
        {
            get
            {
                return auditSyncInfoVisible;
            }
            set
            {
                auditSyncInfoVisible = value;
                RaisePropertyChanged(() => AuditSyncInfoVisible);
            }
        }
        
        public string AuditSyncNumber
        {
            get
            {
                return auditSyncNumber;
            }
            set
            {
                auditSyncNumber = value;
                RaisePropertyChanged(() => AuditSyncNumber);
            }
        }
        
        private MvxCommand syncAuditTransactionsCommand;
        public MvxCommand SyncAuditTransactionsCommand
        {
            get
            {
                syncAuditTransactionsCommand = syncAuditTransactionsCommand ??
                    new MvxCommand(() =>
                    {
                        // Does nothing while IsAnimating is set; otherwise it sends pending
                        // transactions in the background.
                        if (!IsAnimating)
                        {
                            RunInAsync(SendAuditTransactions);
                        }
                          
                    });
                return syncAuditTransactionsCommand;
            }
        }
        
        private MvxCommand addNewAuditCommand;

        public MvxCommand AddNewAuditCommand
        {
            get
            {
                addNewAuditCommand = addNewAuditCommand ??
                                        new MvxCommand(() => {
                                             ShowViewModel<AuditCreationViewModel>();
                                        });

                return addNewAuditCommand;
            }
        }

        private MvxCommand<AuditModel> onAuditSelectedCommand;
        
        public MvxCommand<AuditModel> OnAuditSelectedCommand
        {
            get
            {
                onAuditSelectedCommand = onAuditSelectedCommand ?? new MvxCommand<AuditModel>(audit =>
                {
                        OnAuditSelected(audit);
                });

                return onAuditSelectedCommand;
            }
        }

        private MvxCommand<AuditListType> selectFilterCommand;
        public MvxCommand<AuditListType> SelectFilterCommand
        {
            get
            {
                selectFilterCommand = selectFilterCommand ??
                                          new MvxCommand<AuditListType>(param =>
                                          {
                                              // Maps the filter enum to its entry in
                                              // FilterTypeList and ignores a value that has no
                                              // entry. The assignment goes through the
                                              // SelectedFilterType setter, which reloads only when
                                              // the filter actually changes.
                                              var checkName = FilterTypeList.FirstOrDefault(x => x.FilterType == param);
                                              if (checkName != null)
                                              {
                                                  SelectedFilterType = checkName;
                                              }
                                          });

                return selectFilterCommand;
            }
        }

        private MvxCommand loadNextPageCommand;
        public MvxCommand LoadNextPageCommand
        {
            get
            {
                loadNextPageCommand = loadNextPageCommand ??
                                       new MvxCommand(() => {
                                           // Runs LoadData against the current AuditList without
                                           // resetting it first.
                                           RunInAsync(LoadData);
                                       });

                return loadNextPageCommand;
            }
        }
        
        private MvxCommand refreshAuditsCommand;
        public MvxCommand RefreshAuditsCommand
        {
            get
            {
                refreshAuditsCommand = refreshAuditsCommand ??
                                       new MvxCommand(() => {
                                           // Clears the pull indicator at once; during the reload,
                                           // progress shows through ProgressView inside LoadData.
                                           IsRefreshing = false;
                                           RunInAsync(FetchAudits);
                                       });

                return refreshAuditsCommand;
            }
        }
        
        public AuditViewModel(IDeviceInformation deviceInformation, 
            ITimer searchTimer, IAuditRepository auditRepository) : base(false)
        {
            this.deviceInformation = deviceInformation;
            this.searchTimer = searchTimer;
            this.auditRepository = auditRepository;

            // Every tick ends in SearchTimerAction, which stops the timer again, so one pause in
            // typing triggers one search.
            this.searchTimer.Interval = 1000;
            this.searchTimer.OnTick = () => SearchTimerAction();
        }
        
        /// <summary>
        /// Reads the user ID from settings, which stays 0 when missing or unparseable, and gets the
        /// organization and warehouse through repositories; a null organization leaves
        /// organizationId at 0. Open comes first in FilterTypeList, so it is the initial filter.
        /// </summary>
        public override async void OnCreate()
        {
            base.OnCreate();

            var userIdString = settingsRepository.GetSettingsValue(QuaneTo.DataAccess.SettingsKeys.UserId.ToString());
            if (!String.IsNullOrEmpty(userIdString))
            {
                long.TryParse(userIdString , out userId);
            }
            
            var organization = await organizationRepository.GetOrganization();

            if (organization != null)
            {
                organizationId = (int)organization.OrganisationId;
            }

            warehouse = await CheckWarehouseSettings(organization);

            FilterTypeList = new List<AuditFilterModel>()
            {
                new AuditFilterModel(AuditListType.Open, Translate.GetText("OpenAudits")),
                new AuditFilterModel(AuditListType.Finished, Translate.GetText("FinishedAudits"))
            };

            // Sets the field directly and raises the change by hand; the LoadData call below is
            // the single initial load.
            selectedFilterType = FilterTypeList.FirstOrDefault();
            RaisePropertyChanged(() => SelectedFilterType);

            IsSearch = true;
            RunInAsync(LoadData);
        }

        public override void OnResume()
        {
            base.OnResume();

            if (SelectedFilterType != null)
            {
                RaisePropertyChanged(() => SelectedFilterType);
            }
            
            // Another screen sets this flag when the list is stale. It is consumed here and the
            // list is rebuilt from page 0.
            if (State.AuditListNeedsRefresh)
            {
                State.AuditListNeedsRefresh = false;
                currentLoadedPage = 0;
                AuditList = new ObservableCollection<AuditModel>();
                RunInAsync(LoadData);
            }
            
            // The count must be refreshed before sending, because SendAuditTransactions decides
            // from auditTransactionsCount whether there is anything to send.
            RefreshAuditTransactionCount();
            RunInAsync(SendAuditTransactions);

            // Brings the animation in line with State.IsAuditSyncInProgress, which may have
            // changed while this screen was hidden.
            if (State.IsAuditSyncInProgress && !IsAuditAnimating)
            {
                IsAuditAnimating = true;
            } else if (!State.IsAuditSyncInProgress && IsAuditAnimating)
            {
                IsAuditAnimating = false;
            }
        }

        public override void OnSuspend()
        {
            base.OnSuspend();
        }

        protected override void OnBack()
        {
            base.OnBack();
        }

        /// <summary>
        /// Pull-to-refresh: downloads the audits of the working location again, then reloads the
        /// list.
        /// </summary>
        private async Task FetchAudits()
        {
            try
            {
                // A failed download is reported but does not stop the reload, so the list is
                // rebuilt from whatever is stored locally.
                await auditRepository.FetchAudits(organizationId, GetAppVersion(), warehouse.LocationId);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            currentLoadedPage = 0;
            AuditList = new ObservableCollection<AuditModel>();
            await LoadData();
        }

        private async Task LoadData()
        {
            try
            {
                // The list is captured before waiting on the semaphore. If a filter change or
                // search replaces AuditList meanwhile, the check on the main thread drops these
                // outdated results.
                var targetList = AuditList;
                loadingSemaphore.WaitOne();
                ProgressView.Show();
                
                HasNextPage = false;
                // Reads the locally stored audits that match searchText. Only when that returns
                // nothing are they downloaded for the warehouse's location and read again.
                List<Audit> newData = auditRepository.GetAudits(organizationId, searchText);

                if (newData == null || !newData.Any())
                {
                    await auditRepository.FetchAudits(organizationId, GetAppVersion(), warehouse.LocationId);
                    newData = auditRepository.GetAudits(organizationId, searchText);
                }
                
                if (newData != null && newData.Any())
                {
                    var isClosed = false;
                    // Open keeps audits whose IsClosed is false; Finished, like any other type,
                    // keeps closed ones.
                    switch (selectedFilterType.FilterType)
                    {
                        case AuditListType.Open:
                            isClosed = false;
                            break;
                        default:
                            isClosed = true;
                            break;
                    }
                    newData = newData.Where(x => x.IsClosed == isClosed).ToList();
                    

                    // Items are added on the main thread because AuditList is bound to the view.
                    RunOnMainThread(() =>
                    {
                        if (targetList != AuditList)
                        {
                            return;
                        }
                        foreach (var auditModel in newData)
                        {
                            // An audit whose AuditModel cannot be built is skipped, so the rest
                            // still appear.
                            try
                            {
                                targetList.Add(new AuditModel(auditModel, userId));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                }

            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                // Runs on every path, including errors, so the progress view is hidden and the
                // next waiting load can go ahead.
                ProgressView.Hide();
                loadingSemaphore.Release();
            }
        }

        private void SearchTimerAction(bool force = false)
        {
            searchTimer.Stop();
            // Both operands are evaluated; the list reloads when searchText is not null or force
            // is set, so an empty string reloads while null does nothing.
            if (searchText != null | force)
            {
                 currentLoadedPage = 0;
                 AuditList = new ObservableCollection<AuditModel>();
                 RunInAsync(LoadData);
            }
        }

        /// <summary>
        /// Adds pending report and comment transactions for the badge: 0 hides it, a total above 99
        /// shows "99+", and any other total shows the number. For example, 5 reports and 3 comments
        /// show "8", while 70 and 40 show "99+".
        /// </summary>
        private void RefreshAuditTransactionCount()
        {
            auditTransactionsCount = auditRepository.GetAuditReportTransactionsCount();
            auditTransactionsCount += auditRepository.GetAuditCommentTransactionsCount();
            if (auditTransactionsCount == 0)
            {
                AuditSyncNumber = string.Empty;
                AuditSyncInfoVisible = false;
            }
            else if (auditTransactionsCount > 99)
            {
                AuditSyncNumber = "99+";
                AuditSyncInfoVisible = true;
            }
            else
            {
                AuditSyncNumber = auditTransactionsCount.ToString();
                AuditSyncInfoVisible = true;
            }
        }
        
        /// <summary>
        /// Sends comment transactions before report transactions, then recounts. Returns true also
        /// when nothing was pending; on failure it logs the error, shows an alert and returns
        /// false. The finally block leaves the animation off in every case.
        /// </summary>
        private async Task<bool> SendAuditTransactions()
        {
            try
            {
                if (auditTransactionsCount > 0)
                {
                    IsAuditAnimating = true;
                    await auditRepository.SendAuditCommentTransactions(GetAppVersion());
                    await auditRepository.SendAuditReportTransactions(GetAppVersion());
                    RefreshAuditTransactionCount();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e, LogType.Error);
                Notificator.ShowAlert("Could not send inventory report.");
                return false;
            }
            finally
            {
                if (IsAuditAnimating)
                {
                    IsAuditAnimating = false;
                }
            }
        }
        
        /// <summary>
        /// Blocked audits are ignored. Otherwise the audit is fetched again by LIRID and stored in
        /// State.SelectedAudit. The tapped item's Type, not the fetched one, chooses Details for
        /// open audits and Report for all others.
        /// </summary>
        private async void OnAuditSelected(AuditModel audit)
        {
            try
            {
                ProgressView.Show();
                if (audit.Status != AuditStatus.Blocked)
                {
                    var freshAudit = await auditRepository.GetAudit(organizationId, GetAppVersion(), audit.Item.LIRID);
                    State.SelectedAudit = new AuditModel(freshAudit, userId);
                    var auditDetailsType =
                        audit.Type == AuditListType.Open
                            ? AuditDetailsTypeEnum.Details
                            : AuditDetailsTypeEnum.Report;
                    ShowViewModel<AuditDetailsViewModel>(new { auditDetailsType });
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                ProgressView.Hide();
            }
        }
    }
}
