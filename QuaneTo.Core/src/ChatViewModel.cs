/*
 * Runs a paged, searchable list of chat issues filtered by one of three issue types, and opens the
 * details screen for a chosen issue. Messenger handlers, whose tokens are static and so shared by
 * every instance, send selection, next-page and refresh messages to the same methods the commands
 * use. Changing the type, refreshing, or searching with changed text resets currentPage to 1 and
 * runs LoadData in the background. LoadData fetches pageSize issues, then either replaces Content
 * or appends to it. On page 1 it also reloads statuses and groups, and the search suggestions are
 * built from these once per instance.
 */
namespace QuaneTo.Core {
    using QuaneTo.DataAccess;
    using Galnolio.MvvmCross.Core;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class ChatViewModel : ProjectBaseViewModel {
        private IChatRepository chatRepository;
        private ISettingsRepository settingsRepository;

        /// <summary>
        /// Read once in the constructor and passed to every repository call.
        /// </summary>
        private string appVersion;
        /// <summary>
        /// These static tokens are overwritten by each instance's OnCreate, after the earlier token
        /// is unsubscribed, so a new screen replaces the previous handler instead of adding a
        /// second one.
        /// </summary>
        private static MvxSubscriptionToken loadNextPageMessageSubscriptionToken;
        private static MvxSubscriptionToken chatIssueSelectedMessageSubscriptionToken;
        private static MvxSubscriptionToken refreshDataMessageToken;
        private static MvxSubscriptionToken chatRefreshMessageToken;

        private ITimer timer;
        /// <summary>
        /// Number of issues asked for per page; it is also handed to the details screen together
        /// with currentPage.
        /// </summary>
        private const int pageSize = 10;
        /// <summary>
        /// Set only when SearchText receives a different value and cleared by Search, so running a
        /// search twice with the same text reloads once.
        /// </summary>
        private bool searchTextChanged;

        public ChatViewModel(IChatRepository chatRepository, ISettingsRepository settingsRepository, ITimer timer) : base(false) {
            this.chatRepository = chatRepository;
            this.settingsRepository = settingsRepository;
            this.timer = timer;

            this.appVersion = this.GetAppVersion();
        }

        public override void OnCreate() {
            base.OnCreate();

            if (this.Messenger.HasSubscriptionsFor<ChatIssueSelectionMessage>()) {
                this.Messenger.Unsubscribe<ChatIssueSelectionMessage>(chatIssueSelectedMessageSubscriptionToken);
            }

            chatIssueSelectedMessageSubscriptionToken = this.Messenger.Subscribe<ChatIssueSelectionMessage>((ChatIssueSelectionMessage message) => {
                // A sender that is not a ChatIssue becomes null here, and the details screen still
                // opens.
                this.OnIssueSelected(message.Sender as ChatIssue);
            });

            if (this.Messenger.HasSubscriptionsFor<LoadNextChatIssuePageMessage>()) {
                this.Messenger.Unsubscribe<LoadNextChatIssuePageMessage>(loadNextPageMessageSubscriptionToken);
            }

            loadNextPageMessageSubscriptionToken = this.Messenger.Subscribe<LoadNextChatIssuePageMessage>((LoadNextChatIssuePageMessage message) => {
                this.OnNextPageLoad();
            });

            // Refresh rebuilds the type list; if a type is already selected the cached issues are
            // shown rather than reloaded, and paging goes on from the page they reached.
            if (refreshDataMessageToken != null && this.Messenger.HasSubscriptionsFor<RefreshDataMessage>()) {
                this.Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }

            refreshDataMessageToken = this.Messenger.Subscribe<RefreshDataMessage>((RefreshDataMessage message) => {
                this.InitChatIssueTypes();
            });

            // The chat refresh handler is removed in OnSuspend and added again here and in
            // OnResume, so it only fires while this screen is active.
            if (chatRefreshMessageToken != null && this.Messenger.HasSubscriptionsFor<ChatRefreshMessage>()) {
                this.Messenger.Unsubscribe<ChatRefreshMessage>(chatRefreshMessageToken);
            }

            chatRefreshMessageToken = this.Messenger.Subscribe<ChatRefreshMessage>((ChatRefreshMessage message) => {
                // Goes through the command so the refresh also resets paging to page 1.
                this.RefreshIssuesCommand.Execute();
            });
        }

        public override void OnResume() {
            base.OnResume();

            if (chatRefreshMessageToken != null && this.Messenger.HasSubscriptionsFor<ChatRefreshMessage>()) {
                this.Messenger.Unsubscribe<ChatRefreshMessage>(chatRefreshMessageToken);
            }

            chatRefreshMessageToken = this.Messenger.Subscribe<ChatRefreshMessage>((ChatRefreshMessage message) => {
                this.RefreshIssuesCommand.Execute();
            });

            // On the first resume no type is selected yet, so AssignedToMe is chosen and loads;
            // later resumes show the cached State.ChatIssues without fetching.
            this.InitChatIssueTypes();
        }

        /// <summary>
        /// Only the chat refresh handler is dropped here; selection, paging and data refresh
        /// handlers stay until OnDestroy.
        /// </summary>
        public override void OnSuspend() {
            base.OnSuspend();

            if (chatRefreshMessageToken != null && this.Messenger.HasSubscriptionsFor<ChatRefreshMessage>()) {
                this.Messenger.Unsubscribe<ChatRefreshMessage>(chatRefreshMessageToken);
            }
        }

        /// <summary>
        /// Leaves the chat refresh token alone, since OnSuspend already removes that one.
        /// </summary>
        public void OnDestroy() {
            if (this.Messenger.HasSubscriptionsFor<ChatIssueSelectionMessage>()) {
                this.Messenger.Unsubscribe<ChatIssueSelectionMessage>(chatIssueSelectedMessageSubscriptionToken);
            }

            if (this.Messenger.HasSubscriptionsFor<LoadNextChatIssuePageMessage>()) {
                this.Messenger.Unsubscribe<LoadNextChatIssuePageMessage>(loadNextPageMessageSubscriptionToken);
            }

            if (refreshDataMessageToken != null && this.Messenger.HasSubscriptionsFor<RefreshDataMessage>()) {
                this.Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
            }
        }

        /// <summary>
        /// One-based page number. Page 1 replaces Content and reloads groups and statuses, while
        /// higher pages append to Content.
        /// </summary>
        private int currentPage = 1;

        public ChatIssueType SelectedChatIssueType {
            // Kept in State, so a new instance sees the type chosen by an earlier one.
            get { return this.State.SelectedChatIssueType; }
            set {
                // Types are compared by Name, so choosing the already selected type does nothing:
                // no page reset and no reload.
                if (this.State.SelectedChatIssueType == null || (this.State.SelectedChatIssueType != null && this.State.SelectedChatIssueType.Name != value.Name)) {
                    this.State.SelectedChatIssueType = value;
                    this.RaisePropertyChanged(() => this.SelectedChatIssueType);

                    this.currentPage = 1;
                    // Closes the type picker that OnOpenIssues toggles.
                    this.IssueTypeIsSelecting = false;
                    this.RunInAsync(() => this.LoadData(true));
                }
            }
        }

        private List<ChatIssueType> chatIssueTypes;

        public List<ChatIssueType> ChatIssueTypes {
            get { return this.chatIssueTypes; }
            set { this.SetProperty(ref this.chatIssueTypes, value); }
        }

        private List<ChatIssue> content;

        public List<ChatIssue> Content {
            get { return this.content; }
            set {
                this.SetProperty(ref this.content, value);
                // Mirrored into State so InitChatIssueTypes can show the list again on resume
                // without a fetch.
                this.State.ChatIssues = value;
            }
        }

        /// <summary>
        /// Full unfiltered suggestions, built once; SearchSuggestions holds the copy filtered by
        /// the current text.
        /// </summary>
        private List<ChatSearchSuggestionGroup> searchSuggestionsCache;
        private List<ChatSearchSuggestionGroup> searchSuggestions;

        public List<ChatSearchSuggestionGroup> SearchSuggestions {
            get { return this.searchSuggestions; }
            set { this.SetProperty(ref this.searchSuggestions, value); }
        }

        private bool hasNextPage;

        public bool HasNextPage {
            get { return this.hasNextPage; }
            set { this.SetProperty(ref this.hasNextPage, value); }
        }

        private bool issueTypeIsSelecting;

        public bool IssueTypeIsSelecting {
            get { return this.issueTypeIsSelecting; }
            set {
                this.issueTypeIsSelecting = value;
                this.RaisePropertyChanged(() => this.IssueTypeIsSelecting);
            }
        }

        private bool isRefreshingIssues;

        public bool IsRefreshingIssues {
            get { return this.isRefreshingIssues; }
            set {
                this.isRefreshingIssues = value;
                this.RaisePropertyChanged(() => this.IsRefreshingIssues);
            }
        }

        /// <summary>
        /// Every change filters the suggestions at once, but issues reload only when Search runs.
        /// </summary>
        public string SearchText {
            get { return this.State.ChatSearchText; }
            set {
                if (this.State.ChatSearchText != value) {
                    this.searchTextChanged = true;
                }

                this.State.ChatSearchText = value;
                this.RaisePropertyChanged(() => this.SearchText);

                this.OnSearchSuggestionUpdate();
            }
        }

        private MvxCommand<ChatSearchSuggestion> searchSuggestionSelectedCommand;

        public MvxCommand<ChatSearchSuggestion> SearchSuggestionSelectedCommand {
            get {
                return this.searchSuggestionSelectedCommand ?? (this.searchSuggestionSelectedCommand = new MvxCommand<ChatSearchSuggestion>((selected) => {
                    // If the chosen name equals the current text and no other change is pending,
                    // the search that follows does not reload.
                    this.SearchText = selected.Name;
                    this.OnSearchCommand.Execute();
                }));
            }
        }

        private MvxCommand refreshIssuesCommand;

        public MvxCommand RefreshIssuesCommand {
            get {
                return this.refreshIssuesCommand ?? (this.refreshIssuesCommand = new MvxCommand(() => {
                    // The refreshing flag is cleared when the reload starts, not when it ends.
                    this.IsRefreshingIssues = false;
                    this.currentPage = 1;
                    this.RunInAsync(() => this.LoadData(true));
                }));
            }
        }

        private MvxCommand<ChatIssue> issueSelectedCommand;

        public MvxCommand<ChatIssue> IssueSelectedCommand {
            get {
                return this.issueSelectedCommand ?? (this.issueSelectedCommand = new MvxCommand<ChatIssue>(this.OnIssueSelected));
            }
        }

        private MvxCommand<ChatIssue> openIssuesCommand;

        public MvxCommand<ChatIssue> OpenIssuesCommand {
            get {
                return this.openIssuesCommand ?? (this.openIssuesCommand = new MvxCommand<ChatIssue>(this.OnOpenIssues));
            }
        }

        private MvxCommand loadNextPageCommand;

        public MvxCommand LoadNextPageCommand {
            get {
                return this.loadNextPageCommand ?? (this.loadNextPageCommand = new MvxCommand(this.OnNextPageLoad));
            }
        }

        private MvxCommand onSearchCommand;

        public MvxCommand OnSearchCommand {
            get {
                return this.onSearchCommand ?? (this.onSearchCommand = new MvxCommand(this.Search));
            }
        }

        /// <summary>
        /// Types are always rebuilt in the order MyIssues, AssignedToMe, AssignedToGroup, with
        /// translated names, so index 1 is AssignedToMe.
        /// </summary>
        private void InitChatIssueTypes() {
            var types = new List<ChatIssueType>();
            types.Add(new ChatIssueType(this.Translate.GetText("MyIssues"), ChatIssueTypeEnum.MyIssues));
            types.Add(new ChatIssueType(this.Translate.GetText("AssignedToMe"), ChatIssueTypeEnum.AssignedToMe));
            types.Add(new ChatIssueType(this.Translate.GetText("AssignedToGroup"), ChatIssueTypeEnum.AssignedToGroup));
            this.ChatIssueTypes = types;

            if (this.SelectedChatIssueType == null) {
                // Going through the property setter starts the first load of page 1.
                this.SelectedChatIssueType = this.ChatIssueTypes[1];
            } else {
                this.Content = State.ChatIssues;
            }
        }

        /// <summary>
        /// Exceptions, including a setting that fails to parse, go to ExceptionHandler and are not
        /// rethrown, so LoadData continues to build suggestions afterwards.
        /// </summary>
        private async Task LoadGroups(int organisationId) {
            try {
                var refreshInterval = int.Parse(this.settingsRepository.GetSettingsValue(SettingsKeys.ChatRefreshInterval.ToString()));

                // Groups and statuses are fetched only with the first page; appending later pages
                // reuses them.
                if (this.currentPage == 1) {
                    var s = await this.chatRepository.GetMessageStatuses(this.appVersion, organisationId);
                    if (s != null && s.Count > 0) {
                        State.ChatStatuses = s;
                    } else {
                        // Null or empty results are stored as null, which LoadSearchSuggestions
                        // treats as "no entries".
                        State.ChatStatuses = null;
                    }

                    var g = await this.chatRepository.GetMessageGroups(this.appVersion, organisationId);
                    if (g != null && g.Results != null && g.Results.Count > 0) {
                        // Sorted by name so the group suggestions come out in alphabetical order.
                        this.State.ChatGroups = g.Results
                            .OrderBy(x => x.Name)
                            .ToList();
                    } else {
                        State.ChatGroups = null;
                    }
                }
            } catch (System.Exception ex) {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Both issue lookups and the hiding of the progress view run after the try block, so the
        /// view is hidden even when loading throws.
        /// </summary>
        private async Task LoadData(bool withProgressView = true) {
            if (withProgressView) {
                this.RunOnMainThread(() => {
                    this.ProgressView.Show();
                });
            }

            try {
                var organisationId = int.Parse(this.settingsRepository.GetSettingsValue(SettingsKeys.OrganisationId.ToString()));

                var assignedToGroup = false;

                // Maps the selected type to two flags: MyIssues sets isMyIssue, AssignedToGroup
                // sets assignedToGroup, and AssignedToMe leaves both false.
                if (this.SelectedChatIssueType.Type == ChatIssueTypeEnum.AssignedToGroup) {
                    assignedToGroup = true;
                }

                var isMyIssue = false;
                if (this.SelectedChatIssueType.Type == ChatIssueTypeEnum.MyIssues) {
                    isMyIssue = true;
                }
                var result = await this.chatRepository.GetMessages(this.appVersion, isMyIssue, organisationId, this.currentPage, pageSize, null, null, true, this.SearchText, assignedToGroup);
                if (result != null) {
                    if (result.OpenIssues != null) {
                        // The open-issue count is nullable; other screens are told only when the
                        // server sent one.
                        State.OpenIssues = result.OpenIssues.Value;
                        this.Messenger.Publish(new OpenIssuesCountUpdateMessage(this));
                    }
                }

                if (result != null && result.Results != null && result.Results.Count > 0) {
                    // HasNextPage is updated only when the page has rows; empty pages are handled
                    // below.
                    this.HasNextPage = result.HasNextPage;
                    if (this.currentPage == 1) {
                        this.Content = ChatIssue.MapList(result.Results, this.Translate, assignedToGroup);
                    } else {
                        foreach (var item in ChatIssue.MapList(result.Results, this.Translate, assignedToGroup)) {
                            this.Content.Add(item);
                        }

                        this.RaisePropertyChanged(() => this.Content);
                    }

                    // Only the last item carries the next-page flag. For example, page 1 returns
                    // 10 items with more pending, so items 0–8 are false and item 9 is true. After
                    // page 2 appends 10 more, item 9 is reset and item 19 takes the flag.
                    if (this.Content != null && this.Content.Count > 0) {
                        foreach (var item in this.Content) {
                            item.HasNextPage = false;
                        }

                        this.Content[this.content.Count - 1].HasNextPage = this.hasNextPage;
                    }
                } else if (this.currentPage > 1) {
                    // An empty later page ends paging and keeps the list already shown.
                    this.HasNextPage = false;
                    if (this.content != null && this.content.Count > 0) {
                        this.Content[this.content.Count - 1].HasNextPage = false;
                    }
                } else if (this.content != null && this.content.Count > 0) {
                    this.Content = null;
                }

                // Does real work only when currentPage is 1.
                await this.LoadGroups(organisationId);
                // Builds suggestions only on the first load of this instance; later group or
                // status changes do not rebuild them.
                this.LoadSearchSuggestions();
            } catch (System.Exception ex) {
                ExceptionHandler(ex);
            }

            if (withProgressView) {
                this.RunOnMainThread(() => {
                    this.ProgressView.Hide();
                });
            }
        }

        private void LoadSearchSuggestions() {
            // The cache is never reset, so it reflects the groups and statuses present at the
            // first load.
            if (this.searchSuggestionsCache == null) {
                this.searchSuggestionsCache = new List<ChatSearchSuggestionGroup>();

                var users = new ChatSearchSuggestionGroup();
                users.SuggestionType = this.Translate.GetText(ChatSuggestionType.Users.ToString());
                users.Suggestions = new List<ChatSearchSuggestion>();

                var groups = new ChatSearchSuggestionGroup();
                groups.SuggestionType = this.Translate.GetText(ChatSuggestionType.Groups.ToString());
                groups.Suggestions = new List<ChatSearchSuggestion>();

                var statuses = new ChatSearchSuggestionGroup();
                statuses.SuggestionType = this.Translate.GetText(ChatSuggestionType.Statuses.ToString());
                statuses.Suggestions = new List<ChatSearchSuggestion>();

                // ChatGroups or ChatStatuses stored as null leave the matching suggestion groups
                // empty.
                if (State.ChatGroups != null) {
                    foreach (var group in State.ChatGroups) {
                        groups.Suggestions.Add(new ChatSearchSuggestion {
                            Name = group.Name
                        });

                        foreach (var member in group.Members) {
                            users.Suggestions.Add(new ChatSearchSuggestion {
                                Name = member.Name
                            });
                        }
                    }
                }

                if (State.ChatStatuses != null) {
                    foreach (var status in State.ChatStatuses) {
                        statuses.Suggestions.Add(new ChatSearchSuggestion {
                            Name = status.StatusDefinition
                        });
                    }
                }

                // Group order is fixed as users, groups, statuses.
                this.searchSuggestionsCache.Add(users);
                this.searchSuggestionsCache.Add(groups);
                this.searchSuggestionsCache.Add(statuses);

                // Publishes the new cache filtered by whatever text is already entered.
                this.OnSearchSuggestionUpdate();
            }
        }

        private void OnIssueSelected(ChatIssue chatIssue) {
            this.State.SelectedChatIssue = chatIssue;
            // The details screen gets the current page and page size along with the issue placed
            // in State.
            this.GalnolioShowViewModel<ChatDetailsViewModel>(new {
                currentPage = this.currentPage,
                pageSize = pageSize
            });
        }

        private void OnNextPageLoad() {
            // The page is advanced before loading, whatever HasNextPage says; an empty result then
            // clears HasNextPage.
            this.currentPage++;
            this.RunInAsync(() => this.LoadData(true));
        }

        private void OnOpenIssues(ChatIssue obj) {
            // The issue argument is ignored; this only opens or closes the type picker.
            this.IssueTypeIsSelecting = !this.IssueTypeIsSelecting;
        }

        public void Search() {
            if (this.searchTextChanged) {
                this.searchTextChanged = false;
                this.currentPage = 1;

                this.RunInAsync(() => this.LoadData(true));
            }
        }

        /// <summary>
        /// Does nothing until LoadSearchSuggestions has filled the cache. Empty text shows every
        /// group.
        /// </summary>
        private void OnSearchSuggestionUpdate() {
            if (this.searchSuggestionsCache != null && this.searchSuggestionsCache.Any()) {
                if (string.IsNullOrEmpty(this.SearchText)) {
                    this.SearchSuggestions = new List<ChatSearchSuggestionGroup>(this.searchSuggestionsCache);
                } else {
                    // Matching is a case-insensitive substring test. For example, "sup" matches
                    // "Support", and any group with no match is left out.
                    var lowerSearchText = this.SearchText.ToLower();

                    this.SearchSuggestions = this.searchSuggestionsCache
                        .Where(x => x.Suggestions != null && x.Suggestions.Any(y => y.Name.ToLower().Contains(lowerSearchText)))
                        .Select(x => new ChatSearchSuggestionGroup {
                            Suggestions = x.Suggestions.Where(z => z.Name.ToLower().Contains(lowerSearchText)).ToList(),
                            SuggestionType = x.SuggestionType
                        })
                        .ToList();
                }
            }
        }
    }
}
