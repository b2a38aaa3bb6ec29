/*
 * A bare notification whose only content is the sending object.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class DownloadChatIssueAttachmentMessage : MvxMessage
    {
        public DownloadChatIssueAttachmentMessage(object sender) : base(sender) { }
    }
}
