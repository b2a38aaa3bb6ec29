/*
 * Wraps any object with a title and an optional subtitle for display as one popup list entry.
 */
namespace QuaneTo.Core
{
    public class ListPopupItem
    {
        public object Item { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }

        public ListPopupItem(object item, string title, string subtitle = null)
        {
            Item = item;
            Title = title;
            Subtitle = subtitle;
        }
    }
}
