using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Tells the chat list to reload its issues.
    /// </summary>
    public class ChatRefreshMessage : MvxMessage
    {
        public ChatRefreshMessage(object sender) : base(sender)
        {
        }
    }
}
