/*
 * Carries the search text with its sender; the text can still be reassigned afterwards.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SearchChangedMessage : MvxMessage
    {
        public string SearchText { get; set; }

        public SearchChangedMessage(object sender, string searchText) : base(sender)
        {
            SearchText = searchText;
        }
    }
}
