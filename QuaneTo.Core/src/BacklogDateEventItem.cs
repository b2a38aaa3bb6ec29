/*
 * Date separator row in an event list, holding the date and whether it is the first separator.
 */
using System;

namespace QuaneTo.Core
{
    public class BacklogDateEventItem : BaseMvxNotifyPropertyChanged, IEvent
    {
        public DateTime DateRun { get; set; }

        public DateTime? StartTime { get; set; }

        public Boolean IsTimeVisible { get; set; }

        public string Time { get; set; }

        public Boolean IsHightlighted { get; set; }

        public bool IsFirst { get; set; }

        public string DateText
        {
            // Gives the unpadded day plus the upper-cased abbreviated month name in the current
            // culture; for example, 5 March gives "5 MAR".
            get { return $"{DateRun.Day} {DateRun.ToString("MMM").ToUpper()}"; }
        }

        public BacklogDateEventItem(DateTime dateRun, bool isFirst)
        {
            DateRun = dateRun;
            IsFirst = isFirst;
        }
    }
}
