using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Sent by the task (a CheckTask) the user selected in the chat info.
    /// </summary>
    public class ChatTaskListSelectionMessage : MvxMessage
    {
        public ChatTaskListSelectionMessage(object sender) : base(sender)
        {
        }
    }
}
