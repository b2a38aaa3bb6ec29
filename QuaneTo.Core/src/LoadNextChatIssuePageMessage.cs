/*
 * Sender-only message; subscribers react to its arrival.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class LoadNextChatIssuePageMessage : MvxMessage
    {
        public LoadNextChatIssuePageMessage(object sender) : base(sender) { }
    }
}
