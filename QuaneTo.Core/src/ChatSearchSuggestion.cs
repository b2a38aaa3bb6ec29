/*
 * Bindable chat search suggestion whose Name changes go through SetProperty, so bound views can be
 * notified.
 */
namespace QuaneTo.Core
{
    public class ChatSearchSuggestion :BaseMvxNotifyPropertyChanged
    {
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref this.name, value, nameof(Name));
            }
        }
    }
}
