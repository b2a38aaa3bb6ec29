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
    /// List model of one chat case. Selecting it publishes ChatIssueSelectionMessage, which opens
    /// the case's chat.
    /// </summary>
    public class ChatIssue : BaseMvxNotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all instances and resolved lazily on first use.
        /// </summary>
        private static IMvxMessenger messenger;
        private static IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        private bool hasNextPage;

        public ChatMessageResponse Item { get; set; }

        /// <summary>
        /// The worker group's name in the group list, otherwise the assigned worker's name.
        /// </summary>
        public string AssignedTo { get; private set; }

        /// <summary>
        /// Set on the last item of a page when the server has more, so the list asks for the next
        /// page from its end.
        /// </summary>
        public bool HasNextPage
        {
            get => hasNextPage;
            set => SetProperty(ref hasNextPage, value);
        }

        private MvxCommand selectCommand;
        public MvxCommand SelectCommand => selectCommand ?? (selectCommand = new MvxCommand(() => Messenger.Publish(new ChatIssueSelectionMessage(this))));

        public ChatIssue(ChatMessageResponse item, bool assignedToGroup)
        {
            Item = item;
            AssignedTo = assignedToGroup ? item.CaseWorkerGroup?.Name : item.CaseWorker?.Name;
        }

        /// <summary>
        /// Adds a log the user just wrote to the case, so the case shows it without a reload.
        /// </summary>
        public void InsertLog(ChatMessageLog log)
        {
            if (Item.Logs == null)
            {
                Item.Logs = new List<ChatMessageLog>();
            }
            Item.Logs.Add(log);
        }

        /// <summary>
        /// Returns an empty list, never null, for null input.
        /// </summary>
        public static List<ChatIssue> MapList(List<ChatMessageResponse> input, ITranslatePlugin translate, bool assignedToGroup)
        {
            if (input == null)
            {
                return new List<ChatIssue>();
            }
            return input.Select(x => new ChatIssue(x, assignedToGroup)).ToList();
        }
    }
}
