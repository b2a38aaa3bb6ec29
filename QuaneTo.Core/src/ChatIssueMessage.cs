using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// One bubble of a case's chat: a written log or an attachment. Only attachments can be
    /// downloaded; the download publishes DownloadChatIssueAttachmentMessage.
    /// </summary>
    public class ChatIssueMessage : BaseMvxNotifyPropertyChanged
    {
        private static IMvxMessenger messenger;
        private static IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        public ChatMessageLog LogItem { get; private set; }

        public ChatMessageAttachmentResponse AttachmentItem { get; private set; }

        public bool IsAttachment => AttachmentItem != null;

        /// <summary>
        /// The log's note, or the attachment's file name.
        /// </summary>
        public string Text { get; private set; }

        public string UserName { get; private set; }

        public DateTime CreateDate { get; private set; }

        public string Thumbnail { get; private set; }

        public bool IsMine { get; set; }

        private MvxCommand downloadCommand;
        public MvxCommand DownloadCommand => downloadCommand ?? (downloadCommand = new MvxCommand(() =>
        {
            if (IsAttachment)
            {
                Messenger.Publish(new DownloadChatIssueAttachmentMessage(this));
            }
        }));

        public ChatIssueMessage(ChatMessageAttachmentResponse attachment, ITranslatePlugin translate, string base64Thumbnail)
        {
            AttachmentItem = attachment;
            Text = attachment.FileName;
            CreateDate = attachment.CreatedDate ?? DateTime.MinValue;
            Thumbnail = base64Thumbnail;
        }

        /// <summary>
        /// A log written by the user with the given id is the user's own.
        /// </summary>
        public ChatIssueMessage(ChatMessageLog log, ITranslatePlugin translate, int userId)
        {
            LogItem = log;
            Text = log.Note;
            UserName = log.Name;
            CreateDate = log.Date;
            IsMine = log.LogUserID.HasValue && log.LogUserID.Value == userId;
        }

        /// <summary>
        /// Returns an empty list, never null, for null input.
        /// </summary>
        public static List<ChatIssueMessage> MapList(List<ChatMessageLog> input, ITranslatePlugin translate, int userId)
        {
            if (input == null)
            {
                return new List<ChatIssueMessage>();
            }
            return input.Select(x => new ChatIssueMessage(x, translate, userId)).ToList();
        }
    }
}
