/*
 * Models a month calendar grid for binding. It holds copies of the supplied days, greys out
 * leading and trailing days from neighbouring months, and tracks the selected day. Selecting a day
 * marks it, publishes a SelectedDayMessage and refreshes the month title. Next, previous and
 * select commands only forward to the callbacks given at construction, so moving between months is
 * handled by the caller.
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
    public class MonthItem : BaseMvxNotifyPropertyChanged
    {
        /// <summary>
        /// Builds a new Monday-first list of short day names on every read.
        /// </summary>
        public List<string> DayNames
        {
            get
            {
                return new List<string> { DayOfWeekEnum.Monday.GetShortDayName(), DayOfWeekEnum.Tuesday.GetShortDayName(), DayOfWeekEnum.Wednesday.GetShortDayName(), DayOfWeekEnum.Thursday.GetShortDayName(),
                                            DayOfWeekEnum.Friday.GetShortDayName(), DayOfWeekEnum.Saturday.GetShortDayName(), DayOfWeekEnum.Sunday.GetShortDayName()};
            }
        }

        private List<DayItem> days;
        public List<DayItem> Days
        {
            get { return this.days; }
            set
            {
                days = value;
                RaisePropertyChanged("Days");
            }
        }

        private DayItem selectedDay;
        public DayItem SelectedDay
        {
            get { return this.selectedDay; }
            set
            {
                // The value must be non-null. It is marked selected before ClearSelection runs, so
                // a day outside Days stays marked, while one inside Days is cleared and then
                // re-marked by the lookup below.
                this.selectedDay = value;
                this.selectedDay.IsSelected = true;

                this.ClearSelection();

                // Finds the grid day with the same date, so a day object from elsewhere still
                // highlights the matching cell here.
                DayItem oldSelectedDay = this.Days.Where(mn => mn.Day == this.selectedDay.Day && mn.Month == this.selectedDay.Month && mn.Year == this.selectedDay.Year).FirstOrDefault();

                if (oldSelectedDay != null)
                    oldSelectedDay.IsSelected = true;

                this.Messenger.Publish(new SelectedDayMessage(this.selectedDay));

                this.RaisePropertyChanged(() => this.SelectedDay);
                RaisePropertyChanged("MonthWithYear");
                RaisePropertyChanged("Days");
            }
        }

        public string MonthWithYear
        {
            get
            {
                // Month name in the current culture followed by the year, for example a selected
                // 14/3/2024 gives "March 2024" in English; empty when nothing is selected.
                return (this.SelectedDay != null) 
                    ? (new DateTime(this.SelectedDay.Year, this.SelectedDay.Month, this.SelectedDay.Day).ToString("MMMM", CultureInfo.CurrentCulture) + " " + this.SelectedDay.Year.ToString()) 
                    : string.Empty;
            }
        }

        private Action nextMonth;

        private Action prevMonth;

        private Action<MonthItem> selectMonth;

        private IMvxMessenger messenger;

        public IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        private MvxCommand nextMonthCommand;
        public MvxCommand NextMonthCommand =>
            nextMonthCommand ?? (nextMonthCommand = new MvxCommand(OnNextMonth));

        private MvxCommand prevMonthCommand;
        public MvxCommand PrevMonthCommand =>
            prevMonthCommand ?? (prevMonthCommand = new MvxCommand(OnPrevMonth));

        private MvxCommand<DayItem> selectDayCommand;
        public MvxCommand<DayItem> SelectDayCommand =>
            selectDayCommand ?? (selectDayCommand = new MvxCommand<DayItem>(OnSelectDay));

        private MvxCommand selectCommand;
        public MvxCommand SelectCommand =>
            selectCommand ?? (selectCommand = new MvxCommand(OnSelect));

        public MonthItem(List<DayItem> dayList, Action nextMonth, Action prevMonth, Action<MonthItem> selectMonth)
        {
            // Each DayItem is copied, so selection and grey-out state set here do not touch the
            // caller's day objects.
            this.Days = dayList.Select(x => new DayItem(x.Day, x.Month, x.Year, x.Events)).ToList();
            this.nextMonth = nextMonth;
            this.prevMonth = prevMonth;
            this.selectMonth = selectMonth;
            this.GreyOutDays();
        }

        private void OnNextMonth()
		{
            nextMonth?.Invoke();
        }

        private void OnPrevMonth()
        {
            prevMonth?.Invoke();
        }

        /// <summary>
        /// Reselecting the day already selected does nothing, so no duplicate SelectedDayMessage is
        /// published.
        /// </summary>
        private void OnSelectDay(DayItem day)
        {
            if (day != this.selectedDay)
                SelectedDay = day;
        }

		private void OnSelect()
		{
			this.selectMonth.Invoke(this);
		}

		/// <summary>
		/// Assumes a grid of at least 7 days that starts and ends on whole weeks, as in a calendar
		/// view.
		/// </summary>
		private void GreyOutDays()
        {
            for (int i=0; i<7; i++)
            {
                // In the first row, two-digit day numbers belong to the previous month; a row 29,
                // 30, 1, 2, 3, 4, 5 greys 29 and 30.
                if (days[i].Day.ToString().Length == 2)
                {
                    Days[i].IsGreyedOut = true;
                }
            }
            // In the last row, single-digit day numbers belong to the next month; a row 28, 29,
            // 30, 31, 1, 2, 3 greys 1, 2 and 3.
            for (int i = days.Count - 7; i < days.Count; i++)
            {
                if (days[i].Day.ToString().Length == 1)
                {
                    Days[i].IsGreyedOut = true;
                }
            }
        }

        public void ClearSelection()
        {
            foreach (DayItem day in this.days)
            {
                day.IsSelected = false;
            }
        }

        public void RefreshDays()
        {
            RaisePropertyChanged(() => Days);
        }
    }
}
