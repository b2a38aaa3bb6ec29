/*
 * Label-and-value pair; EventItem fills its Details list with these rows.
 */
namespace QuaneTo.Core
{
    public class EventDetailsItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public EventDetailsItem(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
