/*
 * The IEvent given becomes the message sender; nothing else is stored.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectedEventMessage : MvxMessage
    {
        public SelectedEventMessage(IEvent selecteEvent) : base(selecteEvent) { }
    }
}
