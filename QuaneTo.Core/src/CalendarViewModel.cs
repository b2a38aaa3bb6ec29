/*
 * Drives a calendar screen that loads events and activities, lays them out as day items grouped
 * into Monday-to-Sunday weeks and into months, and keeps the selected week, month and day in step.
 * LoadData reads organisation settings and events, then calls SetMinAndMaxDate, then
 * InitializeWeeksAndMonths, and only then picks the selection. These steps must run in that order,
 * because each one reads fields the one before it wrote. Messenger handlers react to day and event
 * taps, scanner searches, refresh requests and activity completion. The subscription tokens are
 * static, so a new instance drops the handlers that the previous instance registered before it
 * adds its own.
 */
using QuaneTo.DataAccess;
using QuaneTo.Core.Messages;
using QuaneTo.Core.Utils;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using static System.String;

namespace QuaneTo.Core
{
    /// <summary>
    /// The week and month items receive this class's navigation methods as callbacks, so paging and
    /// selection always come back here to change SelectedWeek and SelectedMonth.
    /// </summary>
    public class CalendarViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// This is the last day shown in the calendar. SetMinAndMaxDate moves it forward to a
        /// Sunday.
        /// </summary>
        private DateTime maxDate;
        /// <summary>
        /// This is the first day shown in the calendar. SetMinAndMaxDate sets it to the Monday on
        /// or before the 1st of its month, so the loop in InitializeWeeksAndMonths always starts a
        /// week at the beginning.
        /// </summary>
        private DateTime minDate;

        /// <summary>
        /// This list holds either every event from LoadData or only the events matched by a scanner
        /// search. InitializeWeeksAndMonths reads whichever list was written last.
        /// </summary>
        private List<EventItem> allEvents;
        /// <summary>
        /// This list is filled only when the organisation has activities turned on. Otherwise it
        /// stays at its earlier value or null.
        /// </summary>
        private List<Activity> allActivities;

        /// <summary>
        /// The tokens are static, so every instance shares them. Replacing a token in one instance
        /// is what lets the constructor and OnCreate remove a handler that an earlier instance
        /// registered.
        /// </summary>
        private static MvxSubscriptionToken selectedDayMessageToken;
        private static MvxSubscriptionToken selectedEventMessageToken;
        private static MvxSubscriptionToken scannerCodeSearchMessageToken;
        private static MvxSubscriptionToken refreshCalendarDataMessageToken;
        private static MvxSubscriptionToken refreshDataMessageToken;
        private static MvxSubscriptionToken completeCalendarActivityMessageToken;

        /// <summary>
        /// The version is read once in OnCreate and sent with the trade item lookup in
        /// SearchByScannerCode.
        /// </summary>
        private string appVersion;

        /// <summary>
        /// This value is parsed from settings on each online GTIN lookup. int.Parse throws if the
        /// setting is empty, and the catch in SearchByScannerCode receives that error.
        /// </summary>
        private int organisationId;

        /// <summary>
        /// LoadData sets this field. CompleteCalendarActivity reads OrganisationId from it, so
        /// LoadData must have run first.
        /// </summary>
        private Organisation organization;

        /// <summary>
        /// A RefreshCalendarDataMessage sets this flag. The next OnResume clears it and reloads, so
        /// a refresh asked for while the screen is away runs when it comes back.
        /// </summary>
        private bool needsRefresh = false;

        /// <summary>
        /// A value of zero turns the backlog off: InitializeWeeksAndMonths then builds no backlog
        /// list for any day.
        /// </summary>
        private int numberOfDaysInBacklogs = 0;

        public bool IsLoaded { get; set; }

        private bool isActivityEnabled;
        public bool IsActivityEnabled
        {
            get => isActivityEnabled;
            set => SetProperty(ref isActivityEnabled, value);
        }

        private bool isBacklog;
        /// <summary>
        /// The setter raises no change for IsBacklog itself, only for the button text. The field
        /// also filters the events that SearchByScannerCode queries.
        /// </summary>
        public bool IsBacklog
        {
            get => isBacklog;
            set
            {
                isBacklog = value;
                RaisePropertyChanged(() => BacklogButtonText);
            }
        }

        public string BacklogButtonText => IsBacklog ? Translate.GetText("HideBacklog") : Translate.GetText("ShowBacklog");

        private List<MonthItem> months;
        public List<MonthItem> Months
        {
            get => months;
            set
            {
                months = value;
                RaisePropertyChanged(() => Months);
            }
        }

        private MonthItem selectedMonth;
        /// <summary>
        /// The setter also raises SelectedMonthIndex by name, because that index is computed from
        /// this selection and has no setter of its own to raise it.
        /// </summary>
        public MonthItem SelectedMonth
        {
            get => selectedMonth;
            set
            {
                selectedMonth = value;
                RaisePropertyChanged(() => SelectedMonth);
                RaisePropertyChanged("SelectedMonthIndex");
            }
        }

        private List<WeekItem> weeks;
        public List<WeekItem> Weeks
        {
            get => weeks;
            set
            {
                weeks = value;
                RaisePropertyChanged(() => Weeks);
            }
        }

        private WeekItem selectedWeek;
        public WeekItem SelectedWeek
        {
            get => selectedWeek;
            set
            {
                selectedWeek = value;
                RaisePropertyChanged(() => SelectedWeek);
                RaisePropertyChanged("SelectedWeekIndex");
            }
        }

        private DayItem selectedDay;
        public DayItem SelectedDay
        {
            get => selectedDay;
            set
            {
                selectedDay = value;
                RaisePropertyChanged(() => SelectedDay);
            }
        }

        /// <summary>
        /// IndexOf returns -1 when the selection is null or is not in the current list.
        /// </summary>
        public int SelectedWeekIndex => weeks.IndexOf(selectedWeek);
        public int SelectedMonthIndex => months.IndexOf(selectedMonth);

        /// <summary>
        /// The default is 7 days back. LoadData replaces it with the organisation's value before
        /// SetMinAndMaxDate reads it.
        /// </summary>
        private int noDaysBackForDisplayEvents = 7;

        private MvxCommand addActivityCommand;
        public MvxCommand AddActivityCommand
        {
            get
            {
                // The command is created lazily and then reused. Setting SelectedActivity to null
                // before navigating makes the details screen start a new activity rather than show
                // the last one opened.
                return addActivityCommand ?? (addActivityCommand = new MvxCommand(() =>
                {
                    State.SelectedActivity = null;
                    GalnolioShowViewModel<ActivityDetailsViewModel>();
                }));
            }
        }

        /// <summary>
        /// Both handlers are registered with strong references, so the messenger keeps this
        /// instance alive until a later instance unsubscribes its token.
        /// </summary>
        public CalendarViewModel() : base(false)
        {
            // The check asks whether any subscription of this type exists, not whether this token
            // still holds one. The static token from the previous instance is then removed so only
            // one handler stays active.
            if (Messenger.HasSubscriptionsFor<SelectedDayMessage>())
            {
                Messenger.Unsubscribe<SelectedDayMessage>(selectedDayMessageToken);
            }

            // Tapping a day clears the old day's flag and then refreshes every week and month, so
            // the views redraw without the old highlight before the new day is marked.
            selectedDayMessageToken = Messenger.Subscribe<SelectedDayMessage>((message) =>
            {
                try
                {
                    if (SelectedDay != null)
                    {
                        SelectedDay.IsSelected = false;

                        if (Weeks != null && Months != null)
                        {
                            foreach (var item in Weeks)
                            {
                                item.RefreshDays();
                            }

                            foreach (var item in Months)
                            {
                                item.RefreshDays();
                            }
                        }
                    }

                    // A sender that is not a DayItem leaves SelectedDay null, and then no day is
                    // marked.
                    SelectedDay = message.Sender as DayItem;

                    if (SelectedDay != null)
                    {
                        SelectedDay.IsSelected = true;
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler(e);
                }
            }, MvxReference.Strong);

            // This uses the same replace-the-previous-handler pattern as the day subscription
            // above.
            if (Messenger.HasSubscriptionsFor<SelectedEventMessage>())
            {
                Messenger.Unsubscribe<SelectedEventMessage>(selectedEventMessageToken);
            }

            selectedEventMessageToken = Messenger.Subscribe<SelectedEventMessage>((message) =>
            {
                // Highlights on the current day's events are removed before any navigation, so an
                // event leaves the highlighted state once it is opened.
                ClearHighlightedEvents();

                if (message.Sender is EventItem selectedEvent)
                {
                    // A group with two or more items opens a list screen. A single event, or a
                    // group with one item, opens its question screen directly through the else
                    // branch.
                    if (selectedEvent.GroupedEventItems != null && selectedEvent.GroupedEventItems.Count > 1)
                    {
                        // Every distinct question type in the group goes into State.TypesList, so
                        // the next screen knows which types to offer. For example, three items of
                        // types A, A and B give the list A, B.
                        State.TypesList = selectedEvent.GroupedEventItems.Select(x => x.questionType.ToString()).Distinct().ToList();
                        // The count of distinct objects decides the target screen. Items that all
                        // share one objectID go to ObjectViewModel, and items with several
                        // objectIDs go to FurtherViewModel.
                        int objectsCount = selectedEvent.GroupedEventItems.Select(x => x.objectID).Distinct().ToList().Count;
                        EventItem item = selectedEvent.GroupedEventItems.FirstOrDefault();
                        State.SelectedGroupedEventItems = selectedEvent.GroupedEventItems;
                        if (objectsCount > 1)
                        {
                            int locationOrControlId = 0;
                            var showLocationAsQuestionLevelString = settingsRepository.GetSettingsValue(SettingsKeys.SHOW_LOCATION_AS_QUESTION_LEVEL.ToString());
                            // A missing setting counts as 0, so the control branch below is used
                            // unless the setting is exactly 1.
                            int showLocationAsQuestionLevel = IsNullOrEmpty(showLocationAsQuestionLevelString) ? 0 : int.Parse(showLocationAsQuestionLevelString);
                            // When the setting is 1, the parent is the first item's location.
                            // Otherwise it is the control looked up from ControlID, and only when
                            // a SubControlID is present. With no sub-control, parentId stays 0.
                            if (showLocationAsQuestionLevel == 1)
                            {
                                locationOrControlId = (int)item.Item.LocationID;
                            }
                            else
                            {
                                if(item.Item.SubControlID != null &&
                                    item.Item.SubControlID.HasValue)
                                {
                                    var control = dataRepository.GetControl(item.Item.ControlID.Value, new List<string> { item.Item.QuestionType }); 
                                    if (control != null) {
                                        locationOrControlId = control.Id;
                                    }
                                }
                            }
                            // The first grouped item stands for the whole group. id is the
                            // sub-control when one exists and the control when not, and
                            // isMainProcess tells the next screen which of the two it received.
                            GalnolioShowViewModel<FurtherViewModel>(new
                            {
                                id = item.Item.SubControlID != null && item.Item.SubControlID.HasValue ? item.Item.SubControlID.Value: item.Item.ControlID.Value,
                                parentId = locationOrControlId,
                                isMainProcess = item.Item.SubControlID != null && item.Item.SubControlID.HasValue,
                                parentControlId = item.Item.ControlID.Value
                            });
                        }
                        else
                        {
                            // One object means the screen can open straight on that object, with
                            // the same choice of sub-control or control as above.
                            GalnolioShowViewModel<ObjectViewModel>(new
                            {
                                objectId = item.objectID,
                                locationId = item.locationID,
                                controlId = item.Item.SubControlID != null && item.Item.SubControlID.HasValue ? item.Item.SubControlID.Value : item.Item.ControlID.Value,
                                parentControlId = item.Item.ControlID.Value
                            });
                        }
                    }
                    else
                    {
                        // The single event is stored in State before ShowQuestionScreen runs, so
                        // the question screen can read it.
                        State.SelectedEvent = selectedEvent;

                        State.TypesList = new List<string>() { selectedEvent.questionType.ToString() };

                        ShowQuestionScreen(selectedEvent.questionType.ToString(), selectedEvent.questionID, selectedEvent.controlID, selectedEvent.locationID, selectedEvent.objectID, selectedEvent.controlID, true);
                    }
                }
                else
                {
                    // Activity entries share the event list with EventItems. This branch opens
                    // their details through State.SelectedActivity, the same way
                    // AddActivityCommand does but with an item already set.
                    if (message.Sender is ActivityEventItem activityEvent)
                    {
                        State.SelectedActivity = activityEvent.Item;
                        GalnolioShowViewModel<ActivityDetailsViewModel>();
                    }
                }
            }, MvxReference.Strong);
        }

        /// <summary>
        /// The scanner search and calendar refresh handlers live from OnCreate to OnDestroy. The
        /// data refresh and activity completion handlers are added in OnResume and removed in
        /// OnSuspend.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            // The version is cached here because SearchByScannerCode sends it on each online trade
            // item lookup.
            appVersion = GetAppVersion();

            IsLoaded = true;

            // Any handler left by an earlier instance's static token is removed first, so one scan
            // starts one search.
            if (scannerCodeSearchMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
                {
                    Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                    scannerCodeSearchMessageToken = null;
                }
            }

            // The handler is async, so the messenger does not wait for the search to finish.
            // SearchByScannerCode shows and hides its own progress view.
            scannerCodeSearchMessageToken = Messenger.Subscribe<ScannerCodeSearchMessage>(async (message) =>
            {
                await SearchByScannerCode(message.ScannerCode);
            }, MvxReference.Strong);

            if (refreshCalendarDataMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<RefreshCalendarDataMessage>())
                {
                    Messenger.Unsubscribe<RefreshCalendarDataMessage>(refreshCalendarDataMessageToken);
                    refreshCalendarDataMessageToken = null;
                }
            }

            // This handler only sets the flag. The reload happens in OnResume, when the screen is
            // visible again.
            refreshCalendarDataMessageToken = Messenger.Subscribe<RefreshCalendarDataMessage>((message) =>
            {
                needsRefresh = true;
            }, MvxReference.Strong);

            // RunInAsync is not awaited, so OnCreate returns before the calendar is built and the
            // views first see empty Weeks and Months.
            RunInAsync(LoadData);
        }

        /// <summary>
        /// These two handlers are registered on every resume and removed on every suspend, so
        /// messages sent while the screen is in the background are not handled here.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            // This token is not cleared after unsubscribing. It is replaced on the next line.
            if (refreshDataMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<RefreshDataMessage>())
                {
                    Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
                }
            }

            // Each RefreshDataMessage starts a full reload that replaces the weeks, months and
            // selection.
            refreshDataMessageToken = Messenger.Subscribe<RefreshDataMessage>((message) =>
            {
                RunInAsync(LoadData);
            }, MvxReference.Strong);

            if (completeCalendarActivityMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<CompleteCalendarActivityMessage>())
                {
                    Messenger.Unsubscribe<CompleteCalendarActivityMessage>(completeCalendarActivityMessageToken);
                }
            }

            // Completing an activity runs in the background through RunInAsync.
            // CompleteCalendarActivity then reloads the calendar when a status was set.
            completeCalendarActivityMessageToken = Messenger.Subscribe<CompleteCalendarActivityMessage>((message) =>
            {
                RunInAsync(() =>
                {
                    return CompleteCalendarActivity(message.ActivityEvent);
                });
            });


            // The flag is cleared before the reload starts, so a refresh message that arrives
            // during the reload sets it again for the next resume.
            if (needsRefresh)
            {
                needsRefresh = false;
                RunInAsync(LoadData);
            }
        }

        /// <summary>
        /// Only the handlers added in OnResume are removed here. The scanner and calendar refresh
        /// handlers stay active until OnDestroy.
        /// </summary>
        public override void OnSuspend()
        {
            if (refreshDataMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<RefreshDataMessage>())
                {
                    Messenger.Unsubscribe<RefreshDataMessage>(refreshDataMessageToken);
                }
            }

            if (completeCalendarActivityMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<CompleteCalendarActivityMessage>())
                {
                    Messenger.Unsubscribe<CompleteCalendarActivityMessage>(completeCalendarActivityMessageToken);
                }
            }

            base.OnSuspend();
        }

        /// <summary>
        /// The trade item elements gathered by OnAddIssue are cleared so they do not feed a later
        /// scanner search after this screen closes.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            // SearchByScannerCode falls back to State.TradeItemElements["GTIN"] when the scanned
            // code does not parse. Clearing it here prevents a stale fallback.
            State.TradeItemElements = null;

            IsLoaded = false;

            // The static tokens are set to null only when a subscription was found and removed.
            if (scannerCodeSearchMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<ScannerCodeSearchMessage>())
                {
                    Messenger.Unsubscribe<ScannerCodeSearchMessage>(scannerCodeSearchMessageToken);
                    scannerCodeSearchMessageToken = null;
                }
            }

            if (refreshCalendarDataMessageToken != null)
            {
                if (Messenger.HasSubscriptionsFor<RefreshCalendarDataMessage>())
                {
                    Messenger.Unsubscribe<RefreshCalendarDataMessage>(refreshCalendarDataMessageToken);
                    refreshCalendarDataMessageToken = null;
                }
            }
        }

        #region Methods

        /// <summary>
        /// An EventItemHeader holds a group of events, so both the header and every event inside it
        /// are cleared. Any other entries, such as activity items, are left alone. A null
        /// SelectedDay throws, and ExceptionHandler receives that exception.
        /// </summary>
        private void ClearHighlightedEvents()
        {
            try
            {
                foreach (var item in SelectedDay.Events)
                {
                    if (item is EventItemHeader)
                    {
                        foreach (var eventItem in (item as EventItemHeader).Events)
                        {
                            ClearHighlightedEvent(eventItem);
                        }

                        (item as EventItemHeader).IsHightlighted = false;
                    }
                    else
                    {
                        if (item is EventItem)
                        {
                            ClearHighlightedEvent(item as EventItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Grouped children are cleared only when the parent is highlighted, so a highlighted child
        /// under a parent without the flag keeps its highlight.
        /// </summary>
        private void ClearHighlightedEvent(EventItem selectedEvent)
        {
            if (selectedEvent.IsHightlighted)
            {
                if (selectedEvent.GroupedEventItems != null && selectedEvent.GroupedEventItems.Any())
                {
                    foreach (var groupedItem in selectedEvent.GroupedEventItems)
                    {
                        groupedItem.IsHightlighted = false;
                    }
                }

                selectedEvent.IsHightlighted = false;
            }
        }

        /// <summary>
        /// This method builds one DayItem for each date from minDate to maxDate and cuts the days
        /// into weeks of seven. It collects the weeks into months that overlap by one week at each
        /// month boundary. It writes the weeks and months fields directly while building, then
        /// assigns copies through the properties at the end, so bindings see one change for each
        /// list.
        /// </summary>
        public void InitializeWeeksAndMonths()
        {
            DateTime startDate = minDate;
            var endDate = maxDate;

            weeks = new List<WeekItem>();
            months = new List<MonthItem>();

            var days = new List<DayItem>();
            var current = new List<DayItem>();

            // minDate is a Monday at midnight and maxDate is a Sunday, so the count of days is a
            // multiple of seven and no partial week is left in the days list.
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
            {
                // Events are matched by day and month only. The two OrderBy calls sort by
                // StartTime, and because LINQ sorting is stable, events with the same time keep
                // their order by Name.
                var dayEvents = allEvents?.Where(x => x.DateRun.Day == date.Day && x.DateRun.Month == date.Month).OrderBy(x => x.Name).OrderBy(x => x.StartTime).ToList();
                List<IEvent> backlogEvents = null;

                // The backlog window runs from N days before today to today, and it does not
                // depend on the date in this loop. So every day gets the same backlog events, each
                // as a new list.
                if (numberOfDaysInBacklogs > 0)
                {
                    var startOfWeek = DateTime.Now.Date.AddDays(numberOfDaysInBacklogs * -1);
                    var endOfWeek = DateTime.Now.Date;

                    // An event enters the backlog only when IsBacklog and AddToBacklog are both
                    // true, its DateRun is inside the window, and it is not submitted. A null flag
                    // counts as false.
                    backlogEvents = allEvents?.Where(x =>
                    {
                        if (x.Item.IsBacklog.HasValue && x.Item.IsBacklog.Value)
                        {
                            if (x.Item.AddToBacklog.HasValue && x.Item.AddToBacklog.Value)
                            {
                                return x.DateRun >= startOfWeek && x.DateRun <= endOfWeek && x.IsNotSubmited;
                            }
                        }

                        return false;
                    }).OrderBy(x => x.Name).OrderBy(x => x.StartTime).Cast<IEvent>().ToList();
                }

                // The events are marked before the header is inserted. The foreach casts each
                // entry to EventItem, and it would fail on the header.
                if (backlogEvents?.Any() == true)
                {
                    foreach (EventItem eventItem in backlogEvents)
                    {
                        eventItem.IsBacklog = true;
                    }

                    // The header goes first, so the day's backlog list starts with a "BACKLOG" row
                    // followed by the sorted events.
                    var backlogEvent = new BacklogHeaderEventItem("BACKLOG");
                    backlogEvents.Insert(0, backlogEvent);
                }

                var item = new DayItem(date.Day, date.Month, date.Year, dayEvents, backlogEvents);
                if (allActivities != null && allActivities.Any())
                {
                    // An activity appears on a day when it is not removed, its scheduled start (as
                    // a local date) is on or before that day, and its scheduled end is on or after
                    // that day or missing. For example, an activity from the 3rd to the 5th
                    // appears on the 3rd, 4th and 5th. Without an end date it appears on every day
                    // from the 3rd onward.
                    var activities = allActivities.Where(x =>
                    {
                        if (!x.IsRemoved)
                        {
                            // An activity with no start date never appears.
                            if (x.ScheduledStartDate != null && x.ScheduledStartDate.HasValue && x.ScheduledStartDate.Value.ToLocalTime().Date.Ticks <= date.Ticks)
                            {
                                if (x.ScheduledEndDate != null && x.ScheduledEndDate.HasValue)
                                {
                                    return x.ScheduledEndDate.Value.ToLocalTime().Date.Ticks >= date.Ticks;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }).ToList();

                    if (activities != null && activities.Any())
                    {
                        item.AddActivities(activities);
                    }
                }

                days.Add(item);

                // A full week has been collected. It is added to the running month, and the month
                // is closed when it is complete.
                if (days.Count == 7)
                {
                    current.AddRange(days);
                    // A month is closed in two cases. In the first, the running weeks hold two
                    // "day 1" entries, meaning the next month has started mid-week. In the second,
                    // they hold one and tomorrow is the 1st, meaning the month ends on this
                    // Sunday. For example, if the 1st falls on a Saturday and the 30th on a
                    // Sunday, the month closes after the week that ends on the 30th.
                    if (current.Count > 0 && current.Where(x => x.Day == 1).Count() == 2 || current.Count > 0 && current.Where(x => x.Day == 1).Count() == 1 && date.AddDays(1).Day == 1)
                    {
                        months.Add(new MonthItem(current, OnNextMonth, OnPrevMonth, OnSelectMonth));
                        // When the month ended exactly on Sunday, the next month starts empty.
                        if (current.Where(x => x.Day == 1).Count() == 1)
                        {
                            current = new List<DayItem>();
                        }
                        else
                        {
                            // Otherwise the last week holds the next month's 1st, so it is kept as
                            // the first week of the next month. That week appears in both months.
                            current = new List<DayItem>(current.GetRange(current.Count - 7, 7));
                        }
                    }

                    // The WeekItem gets the same days list that was just copied into the month. A
                    // new list is then started, so the next week does not share it.
                    weeks.Add(new WeekItem(days, OnNextWeek, OnPrevWeek, OnSelectWeek));
                    days = new List<DayItem>();
                }
            }

            // New copies are assigned through the properties so change notifications fire after
            // the build. The build itself wrote only the fields.
            Weeks = new List<WeekItem>(weeks);
            Months = new List<MonthItem>(months);
        }

        /// <summary>
        /// The range starts at the Monday on or before the 1st of the month that was
        /// noDaysBackForDisplayEvents days ago. It ends on the Sunday on or after a date about one
        /// to two months ahead. For example, with 7 days back and today the 10th, minDate falls in
        /// the current month (or the week before it). maxDate is today plus 30 days, moved one more
        /// month forward and then to the next Sunday.
        /// </summary>
        private void SetMinAndMaxDate()
        {
            // Only maxDate keeps the current time of day. minDate is rebuilt at midnight, which
            // keeps the day loop aligned to whole days.
            minDate = DateTime.Now.AddDays(-1 * noDaysBackForDisplayEvents);
            maxDate = DateTime.Now.AddDays(30);

            //Start from first day of first month
            minDate = new DateTime(minDate.Year, minDate.Month, 1);

            // Today plus 30 days lands in the same month only when today is the 1st of a 31-day
            // month. In every other case one month is added, which gives at least one full future
            // month after the current one.
            if (maxDate.Month != DateTime.Now.Month)
            {
                maxDate = maxDate.AddMonths(1);
            }

            // The loop moves forward to a Sunday, so the last week is complete.
            while (maxDate.Date.DayOfWeek != DayOfWeek.Sunday)
            {
                maxDate = maxDate.AddDays(1);
            }

            // The loop moves back to a Monday, so the first week is complete and weeks always run
            // from Monday to Sunday.
            while (minDate.Date.DayOfWeek != DayOfWeek.Monday)
            {
                minDate = minDate.AddDays(-1);
            }
        }

        /// <summary>
        /// Any failure goes to ExceptionHandler, and the progress view is still hidden afterwards
        /// because the catch does not rethrow.
        /// </summary>
        private async Task LoadData()
        {
            RunOnMainThread(()=>
            {
                ProgressView.Show();
            });

            try
            {
                // Both organisation values are read before SetMinAndMaxDate and
                // InitializeWeeksAndMonths, which depend on them. A missing value keeps the
                // earlier or default setting.
                organization = await organizationRepository.GetOrganization();
                if (organization != null)
                {
                    if (organization.NoDaysForBackLogs.HasValue)
                    {
                        numberOfDaysInBacklogs = organization.NoDaysForBackLogs.Value;
                    }
                    if (organization.NoDaysBackForDisplayEvents.HasValue)
                    {
                        noDaysBackForDisplayEvents = organization.NoDaysBackForDisplayEvents.Value;
                    }
                }

                // The events held in State are cleared before the reload and set again from the
                // new list further down.
                State.ClearEvents();

                // The null code and the false flag request the unfiltered list. This is what
                // separates a normal load from a scanner search.
                List<QuaneTo.DataAccess.Event> events = await eventRepository.GetEvents(null, false);

                int? selectedDay = null;
                int? selectedMonth = null;
                int? selectedYear = null;
                List<EventItemHeader> expandedHeaders = null;

                // The previous selection is captured before allEvents is replaced so the same day
                // and its expanded headers can be restored after the rebuild. This runs only
                // when a day is selected.
                if (allEvents != null && allEvents.Any() && SelectedDay != null)
                {
                    selectedDay = SelectedDay.Day;
                    selectedMonth = SelectedDay.Month;
                    selectedYear = SelectedDay.Year;
                    expandedHeaders = SelectedDay.Events.Where(x => x is EventItemHeader && (x as EventItemHeader).IsExpanded).Select(x => x as EventItemHeader).ToList();
                }

                // The selection captured above points into the old list. After this line only its
                // day, month, year and header titles are used, not the old objects.
                allEvents = EventItem.GetList(events);

                // Highlighted events are matched by ID against the new list, because the new
                // EventItem objects are different instances from the ones stored in State.
                if (State.HighlightedEvents != null && State.HighlightedEvents.Any())
                {
                    var highlightedEventsIds = State.HighlightedEvents.Select(x => x.ID).ToList();

                    // The stored highlights are cleared so they apply to this one reload only.
                    State.HighlightedEvents = null;

                    var highlightedEvents = allEvents.Where(x => highlightedEventsIds.Contains(x.Item.ID)).ToList();

                    if (highlightedEvents.Any())
                    {
                        foreach (EventItem eventItem in highlightedEvents)
                        {
                            eventItem.IsHightlighted = true;
                        }
                    }
                }

                // State receives the same list instance, so later changes to these items, such as
                // highlight clearing, are visible through State as well.
                State.AllEvents = allEvents;
                
                try
                {
                    // If organization is null, this line throws and the inner catch handles it.
                    // The method then continues, and the old allActivities value is used for the
                    // build.
                    IsActivityEnabled = organization.Activity;
                    if (organization.Activity)
                    {
                        allActivities = activityRepository.GetActivities(organization.OrganisationId);
                    }
                } catch (Exception e)
                {
                    ExceptionHandler(e);
                }

                // The range must be set before the build, because InitializeWeeksAndMonths loops
                // from minDate to maxDate.
                SetMinAndMaxDate();

                // The build runs in the background and is awaited, so weeks and months are
                // complete before the selection below reads them.
                await RunInAsync(() =>
                {
                    InitializeWeeksAndMonths();
                });

                // This picks the first week that contains today's day and month. The range starts
                // before today, so one such week is normally present.
                SelectedWeek = weeks.Where(x => x.Days.Any(y => y.Day == DateTime.Now.Day && y.Month == DateTime.Today.Month)).FirstOrDefault();

                // The month selection always resets to the first month in the range, whatever day
                // was selected before.
                SelectedMonth = months.FirstOrDefault();

                // A previous day exists only when one was captured before the reload. In that case
                // its expanded headers are restored as well.
                if (selectedYear != null && selectedMonth != null && selectedDay != null)
                {
                    // The previous day is looked up only inside the current week, so a day chosen
                    // in another week falls back to today after a refresh.
                    SelectedDay = SelectedWeek.Days.Where(mn => mn.Day == selectedDay && mn.Month == selectedMonth && mn.Year == selectedYear).FirstOrDefault()
                        ?? SelectedWeek.Days.Where(mn => mn.Day == DateTime.Today.Day && mn.Month == DateTime.Today.Month && mn.Year == DateTime.Today.Year).FirstOrDefault();

                    // Headers are matched by Title and Time, because the header objects were
                    // rebuilt and the old references no longer exist in the new day.
                    if (SelectedDay != null && expandedHeaders != null && expandedHeaders.Any())
                    {
                        foreach (var expandedHeader in expandedHeaders)
                        {
                            var item = SelectedDay.Events.FirstOrDefault(x => x is EventItemHeader && (x as EventItemHeader).Title == expandedHeader.Title && (x as EventItemHeader).Time == expandedHeader.Time);
                            if (item != null)
                            {
                                (item as EventItemHeader).IsExpanded = true;
                            }
                        }
                    }
                }
                else
                {
                    // With no earlier selection, today is selected inside the week chosen above.
                    SelectedDay = SelectedWeek.Days.Where(mn => mn.Day == DateTime.Today.Day && mn.Month == DateTime.Today.Month && mn.Year == DateTime.Today.Year).FirstOrDefault();
                }

                // The selected day is pushed into both containers, so the week strip and the month
                // grid mark the same day.
                SelectedWeek.SelectedDay = SelectedDay;
                SelectedMonth.SelectedDay = SelectedDay;
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }

            // The progress view is hidden on the main thread, the same way it was shown.
            RunOnMainThread(() =>
            {
                ProgressView.Hide();
            });
        }

        /// <summary>
        /// The completion status is taken from the locally stored statuses. When none are stored,
        /// they are fetched once and the local copy is read again.
        /// </summary>
        private async Task CompleteCalendarActivity(ActivityEventItem activityEvent)
        {
            RunOnMainThread(() =>
            {
                ProgressView.Show();
            });

            try
            {
                // organization comes from the last LoadData. If LoadData has not run, this line
                // throws and the catch handles the error.
                List<ActivityStatus> stats = activityRepository.GetStatuses(organization.OrganisationId);
                if (stats == null || !stats.Any())
                {
                    await activityRepository.FetchStatuses(GetAppVersion(), organization.OrganisationId);
                }

                stats = activityRepository.GetStatuses(organization.OrganisationId);
                // The first status whose StatusCodeType is 2 is sent for this activity. With no
                // such status, only an alert is shown and no data changes.
                if (stats != null && stats.Any(x => x.StatusCodeType.HasValue && x.StatusCodeType.Value == 2))
                {
                    var completeStatus = stats.FirstOrDefault(x => x.StatusCodeType.HasValue && x.StatusCodeType.Value == 2);
                    await activityRepository.SetStatuses(GetAppVersion(), organization.OrganisationId, completeStatus.StatusCodeID, activityEvent.Item.ActivityID);
                    // The full reload rebuilds the calendar so the activity shows its new state.
                    // LoadData shows and hides its own progress view while this method's view is
                    // still shown.
                    await LoadData();
                } else
                {
                    Notificator.ShowAlert("There is no closing status set. Please contact the administrator.");
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }

            RunOnMainThread(() =>
            {
                ProgressView.Hide();
            });
        }

        /// <summary>
        /// A scan either narrows the calendar to the matching events or, when nothing matches,
        /// looks the code up as a GTIN and shows the result in an alert. The calendar is left
        /// unchanged in the second case.
        /// </summary>
        private async Task SearchByScannerCode(string scannedCode)
        {
            RunOnMainThread(() =>
            {
                ProgressView.Show();
            });

            try
            {
                // A code containing "(" is treated as one with bracketed application identifiers.
                // It is first reduced to a bare GTIN, and State.TradeItemElements is used as a
                // fallback when the reduced code is not a GTIN.
                if (!IsNullOrEmpty(scannedCode) && scannedCode.Contains("("))
                {
                    string noAIGTIN = BarcodeParser.WithoutGTINAI(scannedCode);
                    if (BarcodeParser.IsGTIN(noAIGTIN))
                    {
                        scannedCode = noAIGTIN;
                    }
                    else
                    {
                        if (State.TradeItemElements != null)
                        {
                            // The fallback applies only when a "GTIN" entry exists. Otherwise the
                            // raw scanned code goes to the search unchanged.
                            if (State.TradeItemElements.Where(x => x.Key == "GTIN").Any())
                            {
                                scannedCode = State.TradeItemElements["GTIN"];
                            }
                        }
                    }
                }

                // The search uses the current isBacklog field, so the backlog toggle affects which
                // events a scan can find.
                var events = await eventRepository.GetEvents(scannedCode, isBacklog);
                // With no matching events, the code is looked up as a trade item. The method then
                // returns early without rebuilding the calendar.
                if (events.Count == 0)
                {
                    if (!IsNullOrEmpty(scannedCode))
                    {
                        // This reduction repeats the one above. Here it runs for every non-empty
                        // code, not only for codes that contain "(".
                        string noAIGTIN = BarcodeParser.WithoutGTINAI(scannedCode);

                        if (BarcodeParser.IsGTIN(noAIGTIN))
                        {
                            scannedCode = noAIGTIN;

                            // The online lookup runs only with a connection. Offline, the parsed
                            // scanner fields are shown when they exist, and a connection error is
                            // shown when they do not.
                            if (Connectivity.IsConnected)
                            {
                                IBarcodeRepository barcodeRepo = Mvx.Resolve<IBarcodeRepository>();
                                BarcodeResponse barcodeResponse = await barcodeRepo.GetGTIN(scannedCode);

                                // An empty GTIN in the response means the barcode service did not
                                // recognise the code, so the not-found alerts below are used.
                                if (!IsNullOrEmpty(barcodeResponse.GTIN))
                                {
                                    // The organisation is read from settings here, not from the
                                    // organization field, so this works even if LoadData has not
                                    // finished.
                                    organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.MyOrganisationID.ToString()));
                                    List<TradeItemResponse> tradeItem = await barcodeRepo.GetTradeItem(organisationId, appVersion, barcodeResponse.GTIN);
                                    if (tradeItem != null && tradeItem.Count > 0)
                                    {
                                        // The scanner result is captured now because
                                        // State.AdvancedScannerResult is set to null before this
                                        // method returns. The Add Issue callback runs later and
                                        // still needs the result.
                                        var scanResult = State.AdvancedScannerResult;
                                        Notificator.ShowAlert(
                                            string.Empty,
                                            State.AdvancedScannerResult?.ToString(false) + tradeItem.FirstOrDefault().ToString(),
                                            Translate.GetText("Ok"),
                                            Translate.GetText("AddIssue"),
                                            null,
                                            () => OnAddIssue(tradeItem, scanResult));
                                    }
                                    else
                                    {
                                        Notificator.ShowAlert(
                                            Translate.GetText("TradeItemNotFound"),
                                            State.AdvancedScannerResult?.ToString(false) ?? "",
                                            Translate.GetText("Ok"),
                                            null);
                                    }
                                }
                                else
                                {
                                    // When parsed scanner fields exist, they are shown in full.
                                    // Otherwise the alert shows only the scanned code.
                                    if (State.AdvancedScannerResult?.Fields != null)
                                    {
                                        Notificator.ShowAlert(
                                            Translate.GetText("TradeItemNotFound"),
                                            State.AdvancedScannerResult?.ToString(true),
                                            Translate.GetText("Ok"),
                                            null);
                                    }
                                    else
                                    {
                                        Notificator.ShowAlert(
                                            Translate.GetText("TradeItemNotFound"),
                                            scannedCode,
                                            Translate.GetText("Ok"),
                                            null);
                                    }
                                }
                            }
                            else
                            {
                                // Offline, the parsed fields can still be shown because they come
                                // from the scanner and not from the service.
                                if (State.AdvancedScannerResult?.Fields != null)
                                {
                                    Notificator.ShowAlert(
                                        Translate.GetText("TradeItemNotFound"),
                                        State.AdvancedScannerResult?.ToString(true),
                                        Translate.GetText("Ok"),
                                        null);
                                }
                                else
                                {
                                    Notificator.ShowAlert(Translate.GetText("NoInternetConnectionError"));
                                }
                            }
                        }
                    }

                    // The scanner result applies to this one scan only, so it is cleared on the
                    // no-match path.
                    State.AdvancedScannerResult = null;

                    return;
                }

                // Only the matching events are kept. The rebuilt calendar shows just those until
                // LoadData runs again.
                allEvents = EventItem.GetList(events);

                SetMinAndMaxDate();

                await RunInAsync(() =>
                {
                    InitializeWeeksAndMonths();
                });

                // This follows the same selection steps as LoadData, but it does not restore an
                // earlier day or any expanded headers.
                SelectedWeek = weeks.Where(x => x.Days.Any(y => y.Day == DateTime.Now.Day && y.Month == DateTime.Today.Month)).FirstOrDefault();
                SelectedMonth = months.FirstOrDefault();

                SelectedDay = SelectedWeek.Days.Where(mn => mn.Day == DateTime.Today.Day && mn.Month == DateTime.Today.Month && mn.Year == DateTime.Today.Year).FirstOrDefault();

                SelectedWeek.SelectedDay = SelectedDay;
                SelectedMonth.SelectedDay = SelectedDay;
                
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            finally
            {
                // The finally block hides the progress view on every path, including the early
                // return above.
                RunOnMainThread(() =>
                {
                    ProgressView.Hide();
                });
            }
        }

        /// <summary>
        /// If the current week is not found, IndexOf returns -1 and this moves to the first week.
        /// At the last week, nothing happens.
        /// </summary>
        private void OnNextWeek()
        {
            RunInAsync(() =>
            {
                // The selection is read inside the background task, so it reflects the week
                // selected when the task runs.
                var index = weeks.IndexOf(selectedWeek);
                // Assigning through the SelectedWeek property updates the field first, so the next
                // line reads the new week's days and selects its Monday.
                if (weeks.Count > index + 1)
                {
                    SelectedWeek = weeks[index + 1];
                    SelectedWeek.SelectedDay = selectedWeek.Days.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// At the first week, or when the current week is not found (index -1), the check fails and
        /// the selection does not change.
        /// </summary>
        private void OnPrevWeek()
        {
            RunInAsync(() =>
            {
                var index = weeks.IndexOf(selectedWeek);
                if (index - 1 >= 0)
                {
                    SelectedWeek = weeks[index - 1];
                    SelectedWeek.SelectedDay = selectedWeek.Days.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// The same rules as week paging apply here. The new month's first day is selected, which
        /// may belong to the previous month because months start on a Monday.
        /// </summary>
        private void OnNextMonth()
        {
            RunInAsync(() =>
            {
                var index = months.IndexOf(selectedMonth);
                if (months.Count > index + 1)
                {
                    SelectedMonth = months[index + 1];
                    SelectedMonth.SelectedDay = SelectedMonth.Days.FirstOrDefault();
                }
            });
        }

        private void OnPrevMonth()
        {
            RunInAsync(() =>
            {
                var index = months.IndexOf(selectedMonth);
                if (index - 1 >= 0)
                {
                    SelectedMonth = months[index - 1];
                    SelectedMonth.SelectedDay = SelectedMonth.Days.FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// A null item is ignored. Otherwise the month is selected and its first listed day is
        /// marked.
        /// </summary>
        private void OnSelectMonth(MonthItem item)
        {
            if (item != null)
            {
                RunInAsync(() =>
                {
                    SelectedMonth = item;
                    SelectedMonth.SelectedDay = SelectedMonth.Days.FirstOrDefault();
                });
            }
        }

        /// <summary>
        /// The chosen week's Monday becomes the selected day, the same as in week paging.
        /// </summary>
        private void OnSelectWeek(WeekItem item)
        {
            if (item != null)
            {
                RunInAsync(() =>
                {
                    SelectedWeek = item;
                    SelectedWeek.SelectedDay = selectedWeek.Days.FirstOrDefault();
                });
            }
        }

        /// <summary>
        /// This runs when Add Issue is tapped in the trade item alert. It collects the trade item
        /// elements and the scanned GS1 values into State, then reloads the calendar.
        /// </summary>
        private void OnAddIssue(List<TradeItemResponse> tradeItem, AdvancedScannerResult advancedScannerResult)
        {
            // Only the first trade item returned is used. The list was checked to be non-empty
            // before this callback was offered.
            State.TradeItemElements = tradeItem.FirstOrDefault().GetTradeItemElements();

            if (advancedScannerResult != null && advancedScannerResult.Fields != null)
            {
                foreach (var gs1elem in advancedScannerResult.Fields)
                {
                    // Three GS1 application identifiers are copied under readable keys: 10 is
                    // stored as the batch or lot number, 15 as the best-before date, and 30 as the
                    // pack count. All other identifiers are ignored.
                    switch (gs1elem.ID)
                    {
                        case "10":
                            State.TradeItemElements.Add("BatchLotNumber", gs1elem.Value);
                            break;
                        case "15":
                            State.TradeItemElements.Add("BestBeforeDate", gs1elem.Value);
                            break;
                        case "30":
                            State.TradeItemElements.Add("NoOfRPacks", gs1elem.Value);
                            break;
                    }
                }
            }

            // The reload runs in the background and is not awaited, so the method returns before
            // the calendar is rebuilt.
            RunInAsync(LoadData);
        }
        #endregion
    }
}
