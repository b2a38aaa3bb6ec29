using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Asks to edit the comment that sent it (an AuditCommentModel).
    /// </summary>
    public class AuditCommentEditMessage : MvxMessage
    {
        public AuditCommentEditMessage(object sender) : base(sender)
        {
        }
    }
}
