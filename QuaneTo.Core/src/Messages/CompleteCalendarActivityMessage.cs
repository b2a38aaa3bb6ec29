/*
 * MvvmCross messenger message carrying an ActivityEventItem, which serves as both the message
 * sender and its ActivityEvent payload.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core.Messages
{
    public class CompleteCalendarActivityMessage : MvxMessage
    {
        public ActivityEventItem ActivityEvent { get; private set; }
        public CompleteCalendarActivityMessage(ActivityEventItem sender) : base(sender)
        {
            ActivityEvent = sender;
        }
    }
}
