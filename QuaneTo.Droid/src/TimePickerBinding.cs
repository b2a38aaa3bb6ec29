using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Picks a time of day on a 24-hour clock; the date of the current value is kept.
    /// </summary>
    public class TimeRelativeLayout : PickerRelativeLayout
    {
        public TimeRelativeLayout(Context context) : base(context) { }

        public TimeRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TimeRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void ShowPicker(DateTime current)
        {
            new TimePickerDialog(Context, (sender, e) => SetPickedValue(current.Date.AddHours(e.HourOfDay).AddMinutes(e.Minute)), current.Hour, current.Minute, true).Show();
        }
    }

    public class TimePickerBinding : PickerRelativeLayoutBinding
    {
        public TimePickerBinding(TimeRelativeLayout view) : base(view) { }
    }
}
