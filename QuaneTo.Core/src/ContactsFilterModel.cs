/*
 * Models a single checkable contact filter value. Each set of IsChecked, including one made by
 * SelectionCommand, publishes a ContactsFilterModelSelectedMessage that carries this model. The
 * message goes through a messenger each instance resolves on first use. The constructor and Clear
 * change the state without publishing.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ContactsFilterModel : BaseMvxNotifyPropertyChanged
    {
        private bool isChecked;
        private MvxCommand selectionCommand;
        private IMvxMessenger messenger;

        public string Value { get; set; }
        public ContactFilterEnum ContactFilterType { get; set; }
        public bool IsChecked
        {
            get => isChecked; 
            set
            {
                // The message is published even when the value is unchanged, since nothing here
                // compares the old and new values.
                SetProperty( ref isChecked, value);
                Messenger.Publish(new ContactsFilterModelSelectedMessage(this));
            }
        }
        public MvxCommand SelectionCommand
        {
            get
            {
                selectionCommand ??= new MvxCommand(() =>
                    {
                        IsChecked = !IsChecked;
                    });
                return selectionCommand;
            }
        }
        public IMvxMessenger Messenger
        {
            get
            {
                if (null == messenger)
                    messenger = Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        public ContactsFilterModel(string contactsFilterValue, ContactFilterEnum contactFilterType, bool isChecked)
        {
            Value = contactsFilterValue;
            ContactFilterType = contactFilterType;
            this.isChecked = isChecked;
        }

        /// <summary>
        /// Resets to unchecked without publishing but still notifies bindings, so many filters can
        /// be cleared without sending one message per filter.
        /// </summary>
        public  void Clear()
        {
            isChecked = false;
            RaisePropertyChanged(()=>IsChecked);
        }
    }
}
