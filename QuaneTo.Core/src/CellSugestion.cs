using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    /// <summary>
    /// A selectable, bindable wrapper around a Suggestion. Its Selected flag is set and cleared by
    /// CellSingleSelectCategory to show the current choice.
    /// </summary>
    public class CellSugestion : BaseMvxNotifyPropertyChanged
    {
        private string text;
        public Suggestion Item { get; set; }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                SetProperty(ref text, value);
            }
        }

        private string description;

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                SetProperty(ref description, value);
            }
        }

        private bool selected;

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                SetProperty(ref selected, value);
            }
        }

        /// <summary>
        /// Text and Description are copied once, so the bound values do not follow later changes to
        /// the wrapped Suggestion.
        /// </summary>
        public CellSugestion(Suggestion sug) 
        {
            Item = sug;
            Text = sug.Text;
            Description = sug.Description;
        }
    }
}
