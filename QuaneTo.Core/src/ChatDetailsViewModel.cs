/*
 * Drives the chat detail screen for the issue held in State.SelectedChatIssue. It loads that
 * issue's log entries and attachments, merges them into one list sorted by creation date, and
 * exposes the list as Content. Sending text, adding a photo, gallery picture or video, or scanning
 * a barcode goes through the repository first; on success one local entry is appended to Content
 * without reloading. The constructor reads organisation and user settings, Init stores paging
 * values, and OnCreate subscribes to attachment-download messages and starts the first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ChatDetailsViewModel : ProjectBaseViewModel
    {
        #region Commands

        MvxCommand refreshChatMessagesCommand;
        public MvxCommand RefreshChatMessagesCommand
        {
            get
            {
                // The command is built on first access and cached in the field, so bindings always
                // get the same instance; this command runs OnReloadData through RunInAsync.
                return refreshChatMessagesCommand ?? (refreshChatMessagesCommand = new MvxCommand(() => RunInAsync(OnReloadData)));
            }
        }

        MvxCommand sendCommand;
        public MvxCommand SendCommand
        {
            get
            {
                return sendCommand ?? (sendCommand = new MvxCommand(OnSendText));
            }
        }

        MvxCommand addPhotoCommand;
        public MvxCommand AddPhotoCommand
        {
            get
            {
                return addPhotoCommand ?? (addPhotoCommand = new MvxCommand(OnAddPhoto));
            }
        }

        MvxCommand addFromGalleryCommand;
        public MvxCommand AddFromGalleryCommand
        {
            get
            {
                return addFromGalleryCommand ?? (addFromGalleryCommand = new MvxCommand(OnAddFromGallery));
            }
        }

        MvxCommand addVideoCommand;
        public MvxCommand AddVideoCommand
        {
            get
            {
                return addVideoCommand ?? (addVideoCommand = new MvxCommand(OnAddVideo));
            }
        }

        MvxCommand addBarcodeCommand;
        public MvxCommand AddBarcodeCommand
        {
            get
            {
                return addBarcodeCommand ?? (addBarcodeCommand = new MvxCommand(OnAddBarcode));
            }
        }

        MvxCommand infoCommand;
        public MvxCommand InfoCommand
        {
            get
            {
                return infoCommand ?? (infoCommand = new MvxCommand(OnInfo));
            }
        }

        #endregion

        #region Private Fields

        readonly IChatRepository chatRepository;
        readonly ISettingsRepository settingsRepository;
        readonly IMediaComponent mediaComponent;
        readonly IFileService fileService;
        readonly IScanner scanner;
        /// <summary>
        /// Computed once in the constructor and passed to every repository call.
        /// </summary>
        readonly string appVersion;

        /// <summary>
        /// organisationId and userId come from settings through int.Parse, so a stored value that
        /// is not an integer makes the constructor throw.
        /// </summary>
        readonly int organisationId;
        readonly string organisationName;
        readonly int userId;
        readonly string userName;

        /// <summary>
        /// Only stored by Init and passed on by OnInfo to ChatInfoViewModel; loading here does not
        /// page.
        /// </summary>
        int currentPage;
        int pageSize;

        /// <summary>
        /// Static, so it is shared by every instance. Each OnCreate drops the previously stored
        /// subscription and stores its own, which leaves the most recently created view model
        /// handling download messages.
        /// </summary>
        static MvxSubscriptionToken downloadChatIssueAttachmentMessageSubscriptionToken;

        #endregion

        #region Binding Fields

        string note;
        string text;
        List<ChatIssueMessage> content;

        #endregion

        #region Dynamic Objects

        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaisePropertyChanged(() => Note);
            }
        }

        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        /// <summary>
        /// The list is replaced rather than changed in place. Since SetProperty compares the old
        /// and new list references, this lets it detect a new list and raise the change;
        /// CreateTemporaryMessage assigns a copy for that reason.
        /// </summary>
        public List<ChatIssueMessage> Content
        {
            get { return content; }
            set { SetProperty(ref content, value); }
        }

        #endregion

        #region Constructor

        public ChatDetailsViewModel(IChatRepository chatRepository
                                  , ISettingsRepository settingsRepository
                                  , IMediaComponent mediaComponent
                                  , IFileService fileService
                                  , IScanner scanner) : base(false)
        {
            this.chatRepository = chatRepository;
            this.settingsRepository = settingsRepository;
            this.mediaComponent = mediaComponent;
            this.fileService = fileService;
            this.scanner = scanner;
            this.appVersion = GetAppVersion();

            this.organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.OrganisationID.ToString()));
            this.organisationName = settingsRepository.GetSettingsValue(SettingsKeys.OrganisationName.ToString());
            this.userId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.LoginId.ToString()));
            this.userName = settingsRepository.GetSettingsValue(SettingsKeys.LoginUserName.ToString());
        }

        #endregion

        #region Overrides

        public override void OnCreate()
        {
            base.OnCreate();
            // Unsubscribing the stored token first keeps an earlier instance's strong-referenced
            // handler from also reacting to the same message.
            if (Messenger.HasSubscriptionsFor<DownloadChatIssueAttachmentMessage>())
            {
                Messenger.Unsubscribe<DownloadChatIssueAttachmentMessage>(downloadChatIssueAttachmentMessageSubscriptionToken);
            }
            // MvxReference.Strong keeps the handler, and with it this view model, alive until the
            // next OnCreate replaces the subscription.
            downloadChatIssueAttachmentMessageSubscriptionToken = Messenger.Subscribe<DownloadChatIssueAttachmentMessage>(message =>
            {
                OnDownloadAttachment(message.Sender as ChatIssueMessage);
            }, MvxReference.Strong);

            // The first load uses the issue already in State; only the attachments are fetched
            // from the server.
            RunInAsync(LoadData);
        }

        #endregion

        #region Public Method

        /// <summary>
        /// The values are kept unchanged so OnInfo can forward them.
        /// </summary>
        public void Init(int currentPage, int pageSize)
        {
            this.currentPage = currentPage;
            this.pageSize = pageSize;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Fetches the issue again by its CaseTransactionID, replaces State.SelectedChatIssue.Item,
        /// and rebuilds Content through LoadData. If the server returns null, the old item and
        /// Content stay. LoadData is async void and is not awaited, so it shows and hides the
        /// progress view by itself.
        /// </summary>
        async void OnReloadData()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                // CaseTransactionID is nullable, and .Value throws when it has no value, so the
                // selected issue must carry an ID.
                var result = await chatRepository.GetMessage(appVersion, State.SelectedChatIssue.Item.CaseTransactionID.Value, organisationId);
                if (result != null)
                {
                    State.SelectedChatIssue.Item = result;
                    LoadData();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            // Placed after the catch, so the progress view is hidden after both success and
            // failure.
            RunOnMainThread(() => { ProgressView.Hide(); });
        }

        /// <summary>
        /// Maps the issue's Logs into messages, then adds one message per attachment, fetching
        /// thumbnails one after another. Everything is sorted by CreateDate. For example, a log at
        /// 10:05 and an attachment at 10:02 end up with the attachment first. OrderBy is stable, so
        /// on equal ticks logs stay ahead of attachments. An exception anywhere leaves Content as
        /// it was.
        /// </summary>
        async void LoadData()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                Note = State.SelectedChatIssue.Item.Note;
                var items = ChatIssueMessage.MapList(State.SelectedChatIssue.Item.Logs, Translate, userId);

                var attachments = await chatRepository.GetMessageAttachments(appVersion, State.SelectedChatIssue.Item.CaseTransactionID.Value, organisationId);
                if (attachments != null && attachments.Count > 0)
                {
                    foreach (var attachment in attachments)
                    {
                        string base64Thumbnail = null;
                        // A thumbnail is requested only when a thumbnail URL exists; otherwise the
                        // message is built with a null thumbnail.
                        if (!string.IsNullOrEmpty(attachment.BlobThumbnailUrl))
                        {
                            base64Thumbnail = await chatRepository.GetAttachmentThumbnail(appVersion, organisationId, attachment.BlobThumbnailUrl);
                        }
                        items.Add(new ChatIssueMessage(attachment, Translate, base64Thumbnail));
                    }
                }
                items = items.OrderBy(x => x.CreateDate.Ticks).ToList();
                Content = items;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }

        /// <summary>
        /// Uses the message's Text as the local file name. The attachment is downloaded and saved
        /// only when no such file exists yet, and the file is opened either way. If Sender is not a
        /// ChatIssueMessage, the cast yields null and the resulting exception ends in the
        /// AttachmentDownloadError alert.
        /// </summary>
        async void OnDownloadAttachment(ChatIssueMessage chatIssueMessage)
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                var exist = await mediaComponent.IsFileExists(chatIssueMessage.Text);
                if (!exist)
                {
                    var stream = await chatRepository.GetAttachmentDetails(appVersion, organisationId, chatIssueMessage.AttachmentItem.BlobUrl);
                    await mediaComponent.SaveStream(stream, chatIssueMessage.Text, true);
                }
                mediaComponent.OpenFile(chatIssueMessage.Text);
            }
            catch (PermissionsException)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToCameraDeniedMessage"));
            }
            catch (Exception ex)
            {
                Notificator.ShowAlert(Translate.GetText("AttachmentDownloadError"));
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }

        /// <summary>
        /// Builds one local message and appends it to Content. With an attachment, it fills a
        /// missing CreatedDate with the current time and fetches the thumbnail. Without one, it
        /// turns the current Text into a log entry marked as the user's own and inserts it into
        /// State.SelectedChatIssue, so a later LoadData still includes it. Callers must run it
        /// before clearing Text.
        /// </summary>
        async Task CreateTemporaryMessage(ChatMessageAttachmentResponse attachment = null)
        {
            ChatIssueMessage result = null;
            if (attachment != null)
            {
                if (!attachment.CreatedDate.HasValue)
                {
                    attachment.CreatedDate = DateTime.Now;
                }
                string base64Thumbnail = null;
                if (!string.IsNullOrEmpty(attachment.BlobThumbnailUrl))
                {
                    base64Thumbnail = await chatRepository.GetAttachmentThumbnail(appVersion, organisationId, attachment.BlobThumbnailUrl);
                }
                result = new ChatIssueMessage(attachment, Translate, base64Thumbnail);
            }
            else
            {
                var data = new ChatMessageLog()
                {
                    Name = userName,
                    Note = Text,
                    Date = DateTime.Now
                };
                result = new ChatIssueMessage(data, Translate, userId)
                {
                    IsMine = true
                };
                State.SelectedChatIssue.InsertLog(data);
            }
            if (result != null)
            {
                // Depends on content having already been set by LoadData.
                content.Add(result);
                Content = new List<ChatIssueMessage>(content);
            }
            // Refreshes Note from the selected item after the log insert.
            Note = State.SelectedChatIssue.Item.Note;
        }

        /// <summary>
        /// Does nothing for null or empty text. The local entry is appended only when PutMessage
        /// returns a non-null result. Text is cleared after any completed call, but an exception
        /// skips that step, so the typed text stays for another try.
        /// </summary>
        async void OnSendText()
        {
            if (string.IsNullOrEmpty(text))
                return;

            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                var result = await chatRepository.PutMessage(appVersion, State.SelectedChatIssue.Item, text);
                if (result != null)
                {
                    // Must come before Text = null, because CreateTemporaryMessage reads Text to
                    // build the log entry.
                    await CreateTemporaryMessage();
                }
                Text = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }
        /// <summary>
        /// A null file ends the method with no alert. A broken file only shows an alert. Otherwise
        /// the file at file.Name is Base64-encoded, uploaded to the issue, and the returned
        /// attachment is appended through CreateTemporaryMessage.
        /// </summary>
        async void OnAddPhoto()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                MediaFile file = await mediaComponent.TakePicture(organisationName);
                if (file != null)
                {
                    if (file.IsFileBroken)
                    {
                        Notificator.ShowAlert(Translate.GetText("CanNotTakePhoto"));
                    }
                    else
                    {
                        var encodeFile = await fileService.GetBase64FromPath(file.Name);
                        var attachmentResult = await chatRepository.PutAttachement(appVersion, organisationId, State.SelectedChatIssue.Item.CaseTransactionID.Value, encodeFile, file.Name);
                        await CreateTemporaryMessage(attachmentResult);
                    }
                }
            }
            catch (PermissionsException)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToCameraDeniedMessage"));
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }
        /// <summary>
        /// Follows the same flow as OnAddPhoto with a gallery picture; a permission failure shows
        /// the storage message instead of the camera message.
        /// </summary>
        async void OnAddFromGallery()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                MediaFile file = await mediaComponent.GalleryPicture();
                if (file != null)
                {
                    if (file.IsFileBroken)
                    {
                        Notificator.ShowAlert(Translate.GetText("FileIsBroken"));
                    }
                    else
                    {
                        var encodeFile = await fileService.GetBase64FromPath(file.Name);
                        var attachmentResult = await chatRepository.PutAttachement(appVersion, organisationId, State.SelectedChatIssue.Item.CaseTransactionID.Value, encodeFile, file.Name);
                        await CreateTemporaryMessage(attachmentResult);
                    }
                }
            }
            catch (PermissionsException)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToStorageDeniedMessage"));
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }
        /// <summary>
        /// Follows the same flow as OnAddPhoto with a recorded movie.
        /// </summary>
        async void OnAddVideo()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                MediaFile file = await mediaComponent.TakeMovie();
                if (file != null)
                {
                    if (file.IsFileBroken)
                    {
                        Notificator.ShowAlert(Translate.GetText("FileIsBroken"));
                    }
                    else
                    {
                        var encodeFile = await fileService.GetBase64FromPath(file.Name);
                        var attachmentResult = await chatRepository.PutAttachement(appVersion, organisationId, State.SelectedChatIssue.Item.CaseTransactionID.Value, encodeFile, file.Name);
                        await CreateTemporaryMessage(attachmentResult);
                    }
                }
            }
            catch (PermissionsException)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToCameraDeniedMessage"));
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }

        /// <summary>
        /// Appends the scanned value to the message being typed instead of sending it. For example,
        /// Text "Part" and scan "12345" give "Part 12345", while a null Text becomes just "12345".
        /// A null scan result leaves Text unchanged.
        /// </summary>
        async void OnAddBarcode()
        {
            RunOnMainThread(() => { ProgressView.Show(); });
            try
            {
                var barcode = await scanner.ScanZXing();
                if (barcode != null)
                {
                    if (Text == null)
                        Text = barcode.ResultText;
                    else
                        Text += " " + barcode.ResultText;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            RunOnMainThread(() => { ProgressView.Hide(); });
        }

        void OnInfo()
        {
            // Forwards the paging values received in Init to ChatInfoViewModel as an anonymous
            // parameter object.
            GalnolioShowViewModel<ChatInfoViewModel>(new { currentPage, pageSize});
        }

        #endregion
    }
}
