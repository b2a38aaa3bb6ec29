/*
 * Opens a date dialog and, once a date is chosen, a 24-hour time dialog seeded with the current
 * value's hour and minute. The combined value then goes to the base layout through SetPickedValue.
 * DateTimePickerBinding ties the layout to bindings through PickerRelativeLayoutBinding.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Picks a date and then the time of day on that date; nothing changes until both are set.
    /// </summary>
    public class DateTimeRelativeLayout : PickerRelativeLayout
    {
        public DateTimeRelativeLayout(Context context) : base(context) { }

        public DateTimeRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public DateTimeRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void ShowPicker(DateTime current)
        {
            new DatePickerDialog(Context, (sender, e) =>
            {
                // The picked date is taken at midnight and the hours and minutes are added, so
                // 14:05 lands on that day at 14:05:00, and the seconds of the old value are
                // dropped.
                new TimePickerDialog(Context, (s, t) => SetPickedValue(e.Date.Date.AddHours(t.HourOfDay).AddMinutes(t.Minute)), current.Hour, current.Minute, true).Show();
            }, current.Year, current.Month - 1, current.Day).Show();
        }
    }

    public class DateTimePickerBinding : PickerRelativeLayoutBinding
    {
        public DateTimePickerBinding(DateTimeRelativeLayout view) : base(view) { }
    }
}
