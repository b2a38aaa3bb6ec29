using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Sent by the chat issue (a ChatIssue) the user selected.
    /// </summary>
    public class ChatIssueSelectionMessage : MvxMessage
    {
        public ChatIssueSelectionMessage(object sender) : base(sender)
        {
        }
    }
}
