using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Picks a date; the time of day of the current value is kept.
    /// </summary>
    public class CalendarRelativeLayout : PickerRelativeLayout
    {
        public CalendarRelativeLayout(Context context) : base(context) { }

        public CalendarRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public CalendarRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void ShowPicker(DateTime current)
        {
            // The picker counts months from zero, so March is passed as 2.
            new DatePickerDialog(Context, (sender, e) => SetPickedValue(e.Date.Date + current.TimeOfDay), current.Year, current.Month - 1, current.Day).Show();
        }
    }

    public class DatePickerBinding : PickerRelativeLayoutBinding
    {
        public DatePickerBinding(CalendarRelativeLayout view) : base(view) { }
    }
}
