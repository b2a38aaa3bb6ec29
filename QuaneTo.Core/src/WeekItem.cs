/*
 * Models a one-week calendar strip with the same selection behaviour as the month grid. Selecting
 * a day marks it, publishes a SelectedDayMessage and raises notifications for the month title and
 * the days. Next, previous and select commands forward to callbacks given at construction. Days
 * from the month that ends within the week are greyed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using QuaneTo.Core.Enumeration;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System.Globalization;

namespace QuaneTo.Core
{
    public class WeekItem : BaseMvxNotifyPropertyChanged
    {
        public List<string> DayNames
        {
            get
            {
                // Builds a new Monday-first list of short day names on every read.
                return new List<string> { DayOfWeekEnum.Monday.GetShortDayName(), DayOfWeekEnum.Tuesday.GetShortDayName(), DayOfWeekEnum.Wednesday.GetShortDayName(), DayOfWeekEnum.Thursday.GetShortDayName(),
                                            DayOfWeekEnum.Friday.GetShortDayName(), DayOfWeekEnum.Saturday.GetShortDayName(), DayOfWeekEnum.Sunday.GetShortDayName()};
            }
        }

        private List<DayItem> days;
        public List<DayItem> Days
        {
            get { return this.days; }
            set { this.SetProperty(ref this.days, value); }
        }

        private DayItem selectedDay;
        public DayItem SelectedDay
        {
            get { return this.selectedDay; }
            set
            {
                // The value must be non-null. It is marked before ClearSelection, so a day not in
                // Days keeps its mark, while a listed day is cleared and then re-marked through
                // the date lookup.
                this.selectedDay = value;
                this.selectedDay.IsSelected = true;

                this.ClearSelection();

                // Matches by day, month and year rather than by reference, so an equivalent day
                // object still highlights the strip's own cell.
                DayItem oldSelectedDay = this.Days.Where(mn => mn.Day == this.selectedDay.Day && mn.Month == this.selectedDay.Month && mn.Year == this.selectedDay.Year).FirstOrDefault();

                if (oldSelectedDay != null)
                    oldSelectedDay.IsSelected = true;

                this.Messenger.Publish(new SelectedDayMessage(this.selectedDay));

                this.RaisePropertyChanged(() => this.SelectedDay);
                RaisePropertyChanged("MonthWithYear");
                RaisePropertyChanged("Days");
            }
        }

        /// <summary>
        /// Month name in the current culture plus the year, taken from the selected day; empty when
        /// nothing is selected.
        /// </summary>
        public string MonthWithYear
        {
            get
                {
                return (this.SelectedDay != null)
                    ? (new DateTime(this.SelectedDay.Year, this.SelectedDay.Month, this.SelectedDay.Day).ToString("MMMM", CultureInfo.CurrentCulture) + " " + this.SelectedDay.Year.ToString())
                    : string.Empty;
            }
        }

        private Action nextWeek;

        private Action prevWeek;

        private Action<WeekItem> selectWeek;

        private IMvxMessenger messenger;

        public IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        private MvxCommand nextWeekCommand;
        public MvxCommand NextWeekCommand =>
            nextWeekCommand ?? (nextWeekCommand = new MvxCommand(OnNextWeek));

        private MvxCommand prevWeekCommand;
        public MvxCommand PrevWeekCommand =>
            prevWeekCommand ?? (prevWeekCommand = new MvxCommand(OnPrevWeek));

        private MvxCommand<DayItem> selectDayCommand;
        public MvxCommand<DayItem> SelectDayCommand =>
            selectDayCommand ?? (selectDayCommand = new MvxCommand<DayItem>(OnSelectDay));


        private MvxCommand selectCommand;
        public MvxCommand SelectCommand =>
            selectCommand ?? (selectCommand = new MvxCommand(OnSelect));

        public WeekItem(List<DayItem> days, Action nextWeek, Action prevWeek, Action<WeekItem> selectWeek)
        {
            // Only the list is copied; the DayItem objects are shared with the caller, so greying
            // and selection changes here show on the caller's days too.
            this.Days = new List<DayItem>(days);
            this.prevWeek = prevWeek;
            this.nextWeek = nextWeek;
            this.selectWeek = selectWeek;
            GreyedOutDays();
        }

        private void OnNextWeek()
        {
            nextWeek?.Invoke();
        }

        private void OnPrevWeek()
        {
            prevWeek?.Invoke();
        }

        private void OnSelectDay(DayItem day)
        {
            // Selecting the current day again is ignored, so no repeat message is published.
            if (day != this.selectedDay)
                SelectedDay = day;
        }

        /// <summary>
        /// selectWeek is invoked without a null check, so it must be supplied.
        /// </summary>
        private void OnSelect()
        {
            this.selectWeek.Invoke(this);
        }

        public void ClearSelection()
		{
			foreach(DayItem day in this.days)
			{
                day.IsSelected = false;
			}
		}

        public void RefreshDays()
        {
            RaisePropertyChanged(() => Days);
        }

        /// <summary>
        /// Runs only when the week contains the 1st of a month. It then greys every two-digit day,
        /// the tail of the earlier month. In a week 29, 30, 31, 1, 2, 3, 4, days 29 to 31 are
        /// greyed, and a week with no 1st is left unchanged.
        /// </summary>
        private void GreyedOutDays()
        {
            if (this.days.Any(x => x.Day == 1))
            {
                foreach (var day in this.days)
                {
                    if (day.Day.ToString().Length == 2)
                    {
                        day.IsGreyedOut = true;
                    }
                }
            }
        }
    }
}
