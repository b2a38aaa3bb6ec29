/*
 * Has no payload of its own; subscribers get just the sender.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class EditLabelMessage : MvxMessage
    {
        public EditLabelMessage(object sender) : base(sender) { }
    }
}
