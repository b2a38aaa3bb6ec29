/*
 * Named header row in an event list. The constructor sets only Name, so the IEvent date, time and
 * highlight members keep their defaults.
 */
using System;

namespace QuaneTo.Core
{
    public class BacklogHeaderEventItem : BaseMvxNotifyPropertyChanged, IEvent
    {
        public DateTime DateRun { get; set; }

        public DateTime? StartTime { get; set; }

        public Boolean IsTimeVisible { get; set; }

        public string Time { get; set; }

        public Boolean IsHightlighted { get; set; }

        public string Name { get; set; }

        public BacklogHeaderEventItem(string name)
        {
            Name = name;
        }
    }
}
