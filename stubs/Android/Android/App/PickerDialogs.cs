// Stand-in for Mono.Android's date and time picker dialogs (Android.App.DatePickerDialog,
// TimePickerDialog): the dialog shows the date ("yyyy-MM-dd") or time ("HH:mm") in a text field the
// person at the host may change; its OK button reports what the field holds.
using System;
using System.Globalization;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public partial class DatePickerDialog : AlertDialog
    {
        readonly EditText field;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            field = new EditText(context);
            UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(field);
            SetButton((int)DialogButtonType.Positive, "OK", (sender, e) =>
            {
                var date = DateTime.ParseExact(field.Text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                callBack?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
            });
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        /// <summary>The month counts from zero, as on Android (March is 2).</summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            field.Text = new DateTime(year, month + 1, dayOfMonth).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public partial class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public partial class TimePickerDialog : AlertDialog
    {
        readonly EditText field;

        /// <summary>
        /// is24HourView is ignored and the field always shows 24-hour HH:mm, where Android's dialog
        /// shows a 12-hour clock with AM and PM when it is false.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            field = new EditText(context);
            UpdateTime(hourOfDay, minute);
            SetView(field);
            SetButton((int)DialogButtonType.Positive, "OK", (sender, e) =>
            {
                var time = TimeSpan.Parse(field.Text.Trim(), CultureInfo.InvariantCulture);
                callBack?.Invoke(this, new TimeSetEventArgs(time.Hours, time.Minutes));
            });
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            field.Text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", hourOfDay, minuteOfHour);
        }

        public partial class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
