using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Asks to delete the comment that sent it (an AuditCommentModel).
    /// </summary>
    public class AuditCommentDeleteMessage : MvxMessage
    {
        public AuditCommentDeleteMessage(object sender) : base(sender)
        {
        }
    }
}
