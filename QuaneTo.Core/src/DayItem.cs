/*
 * Models one calendar day for data binding: its date, selection and grey-out flags, and the list
 * of events shown for it. The grouped constructor runs raw EventItems through
 * EventItem.GetGroupedList and hides repeated time labels. It then appends a backlog header,
 * followed by backlog events split by date markers. AddActivities later puts activity items at the
 * front of that list. Setters raise change notifications, including for the derived MonthName and
 * HaveEvents, so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class DayItem : BaseMvxNotifyPropertyChanged
    {
        private int day;
        public int Day
        {
            get => day;
            set => SetProperty(ref day, value, nameof(Day));
        }

        private int month;
        public int Month
        {
            get => month;
            set
            {
                SetProperty(ref month, value, nameof(Month));
                // MonthName is computed from month and has no setter of its own, so it must be
                // announced here whenever Month changes.
                RaisePropertyChanged(nameof(MonthName));
            }
        }

        /// <summary>
        /// The abbreviated name of Month in the current culture, e.g. "Mar"; empty while Month is
        /// not a month number.
        /// </summary>
        public string MonthName => month >= 1 && month <= 12 ? CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month) : string.Empty;

        private int year;
        public int Year
        {
            get => year;
            // Unlike the SetProperty setters, this one raises a notification on every assignment,
            // even when the value is unchanged; IsSelected and IsGreyedOut work the same way.
            set
            {
                year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        /// <summary>
        /// Reflects whatever list Events holds; the Events setter raises this name too, so bindings
        /// refresh when the list is replaced.
        /// </summary>
        public bool HaveEvents => events.Any();

        /// <summary>
        /// Text for the "NoTasks" key, looked up through Translator on each read.
        /// </summary>
        public string NoEventsInfo => Translator.GetText("NoTasks");

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        private bool isGreyedOut;
        public bool IsGreyedOut
        {
            get => isGreyedOut;
            set
            {
                isGreyedOut = value;
                RaisePropertyChanged(() => IsGreyedOut);
            }
        }

        private List<IEvent> events;
        public List<IEvent> Events
        {
            get => events;
            set
            {
                SetProperty(ref events, value, nameof(Events));
                RaisePropertyChanged(nameof(HaveEvents));
            }
        }

        private ITranslatePlugin translator;

        public ITranslatePlugin Translator
        {
            // Resolved from the Mvx container on first use and cached in translator for later
            // calls.
            get => translator ?? (translator = Mvx.Resolve<ITranslatePlugin>());
        }

        /// <summary>
        /// Takes the event list as given, with no grouping or time-label processing.
        /// </summary>
        public DayItem(int day, int month, int year, List<IEvent> list)
        {
            Day = day;
            Month = month;
            Year = year;
            Events = list;
        }

        public DayItem(int day, int month, int year, List<EventItem> list, List<IEvent> backlogList = null)
        {
            Day = day;
            Month = month;
            Year = year;
            // Events come back bucketed by day, merged by group and event type, and ordered by
            // StartTime within each day.
            Events = EventItem.GetGroupedList(list);

            if (events != null && events.Count > 1)
            {
                // Walks backwards and stops before index 0. An item hides its time when another
                // item still showing the same Time exists, so only the first of each run keeps its
                // label. Example: Times 09:00, 09:00, 09:15 give one visible match at i=2 (kept)
                // and two at i=1 (hidden); index 0 is untouched.
                for (int i = events.Count - 1; i > 0; i--)
                {
                    if (events.Where(x => x.Time == events[i].Time && x.IsTimeVisible == true).Count() > 1)
                    {
                        events[i].IsTimeVisible = false;
                    }
                }

            }

            if (backlogList != null && backlogList.Any())
            {
                // Without a BacklogHeaderEventItem in backlogList, nothing from the backlog is
                // added.
                var header = backlogList.FirstOrDefault(x => x is BacklogHeaderEventItem);
                if (header != null)
                {
                    // Only EventItem entries flagged IsBacklog are grouped; other IEvent types in
                    // backlogList are left out.
                    var groupedBacklogEvents = EventItem.GetGroupedList(backlogList.Where(x => x is EventItem).Cast<EventItem>().Where(x => x.IsBacklog).ToList());
                    if (groupedBacklogEvents != null && groupedBacklogEvents.Count > 1)
                    {
                        for (int i = groupedBacklogEvents.Count - 1; i > 0; i--)
                        {
                            if (groupedBacklogEvents.Where(x => x.Time == groupedBacklogEvents[i].Time && x.IsTimeVisible == true).Count() > 1)
                            {
                                groupedBacklogEvents[i].IsTimeVisible = false;
                            }
                        }

                    }

                    if (groupedBacklogEvents != null && groupedBacklogEvents.Any())
                    {
                        List<int> indexList = new List<int>();
                        // Records each position whose DateRun day-of-month differs from the
                        // previous item's; only Day is compared, not month or year.
                        for (int i = 1; i < groupedBacklogEvents.Count; i++)
                        {
                            if (groupedBacklogEvents[i].DateRun.Day != groupedBacklogEvents[i - 1].DateRun.Day)
                            {
                                indexList.Add(i);
                            }
                        }

                        if (indexList.Any())
                        {
                            // Inserting from the highest index down keeps the lower recorded
                            // positions valid. Example: with positions 2 and 5, inserting at 5
                            // first leaves position 2 in place, whereas inserting at 2 first would
                            // shift the old 5 to 6.
                            indexList.Reverse();
                            foreach (var element in indexList)
                            {
                                // Before the insert, groupedBacklogEvents[element] is the first
                                // item of the new day, so the marker carries that day's date.
                                groupedBacklogEvents.Insert(element, new BacklogDateEventItem(groupedBacklogEvents[element].DateRun, isFirst: true));
                            }
                        }

                        // Inserted after the loop so the shift at index 0 cannot disturb the
                        // recorded positions; each day group, the first included, now starts with
                        // a date marker.
                        groupedBacklogEvents.Insert(0, new BacklogDateEventItem(groupedBacklogEvents[0].DateRun, isFirst: true));
                    }

                    // The header and its backlog events follow the day's own events.
                    Events.Add(header);

                    Events.AddRange(groupedBacklogEvents);
                }
                
            }
        }

        public void AddActivities(List<DataAccess.Activity> activities)
        {
            if (activities != null && activities.Any())
            {
                // Each activity is paired with this day's date; new DateTime throws
                // ArgumentOutOfRangeException if Day, Month and Year do not form a valid date.
                var activitiesList = activities.Select(x => new ActivityEventItem(x, new DateTime(Year, Month, Day))).ToList();

                if (Events == null)
                {
                    Events = new List<IEvent>();
                }


                // Activities go before the existing events and keep their own order.
                Events.InsertRange(0, activitiesList);
            }
        }

        public override string ToString()
        {
            // Full weekday and month names in the current culture, then the day number, all
            // upper-cased; day 3 gives "<WEEKDAY>, <MONTH> 3".
            var date = new DateTime(year, Month, Day);
            return $"{date.ToString("dddd", System.Globalization.CultureInfo.CurrentCulture)}, {date.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture)} {Day.ToString()}".ToUpper();
        }
    }
}
