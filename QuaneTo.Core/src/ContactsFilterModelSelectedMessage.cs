/*
 * Announces a chosen ContactsFilterModel, which is both the message sender and the Model property.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ContactsFilterModelSelectedMessage : MvxMessage
    {
        public ContactsFilterModel Model { get; private set; }

        public ContactsFilterModelSelectedMessage(ContactsFilterModel sender) : base(sender)
        {
            Model = sender;
        }
    }
}
