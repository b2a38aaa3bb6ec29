/*
 * The DayItem passed in becomes the sender and sole content.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectedDayMessage : MvxMessage
    {
        public SelectedDayMessage(DayItem selectedDay) : base(selectedDay) { }
    }
}
