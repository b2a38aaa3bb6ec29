/*
 * Turns data-access Event records into bindable list rows and can merge several events into one
 * row. GetList wraps each Event through the single-event constructor, which keeps the record in
 * Item. GetGroupedList then buckets those items by calendar day, wraps items sharing a
 * ParentGroupID into EventItemHeader, collapses items sharing an EventTypeID into one group item
 * built by the list constructor, and sorts each day by StartTime. Group items derive their
 * progress, submission and work-in-progress state from their children. The two commands toggle the
 * details panel and publish a SelectedEventMessage, using a messenger resolved lazily from the Mvx
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    public class EventItem : BaseMvxNotifyPropertyChanged, IEvent
    {
        /// <summary>
        /// The source record; set by the single-event constructor and left null on group items,
        /// whose children carry their own records.
        /// </summary>
        public Event Item { get; set; }

        /// <summary>
        /// These ID fields and questionType are filled only by the single-event constructor.
        /// </summary>
        public int id;
        public long controlID;
        public long questionID;
        public long objectID;
        public long locationID;
        public DateTime DateRun { get; set; }
        public DateTime? StartTime { get; set; }
        public string Name { get; set; }
        public string Time { get; set; }
        public QuestionType questionType;
        public EventItemHeader ParentItem { get; set; }
        private bool isHightlighted;
        /// <summary>
        /// A group item reports itself highlighted while any child is, whatever its own flag says;
        /// the setter stores only this item's flag.
        /// </summary>
        public bool IsHightlighted
        {
            get
            {
                if (GroupedEventItems != null)
                {
                    if (GroupedEventItems.Any(x => x.IsHightlighted == true))
                    {
                        return true;
                    }
                }

                return isHightlighted;
            }
            set
            {
                isHightlighted = value;
                RaisePropertyChanged(() => IsHightlighted);
            }
        }

        /// <summary>
        /// True when work is in progress or the event has an answer (IsNotSubmited false).
        /// </summary>
        public bool IsDoneOrInProgress
        {
            get
            {
                if (WorkInProgress || !IsNotSubmited)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Done is checked first, so an answered event reads Done even if WorkInProgress is also
        /// true.
        /// </summary>
        public EventItemStateEnum EventState
        {
            get
            {
                if (!IsNotSubmited) 
                {
                    return EventItemStateEnum.Done;
                }

                if (WorkInProgress)
                {
                    return EventItemStateEnum.WorkInProgress;
                }

                return EventItemStateEnum.Default;
            }
        }

        /// <summary>
        /// Children merged into this row; null on single-event items.
        /// </summary>
        public List<EventItem> GroupedEventItems { get; set; }

        private int progress;
        public int Progress
        {
            get => progress;
            set => SetProperty(ref progress, value, nameof(Progress));
        }

        private bool hasProgress;
        public bool HasProgress
        {
            get => hasProgress;
            set => SetProperty(ref hasProgress, value, nameof(HasProgress));
        }

        public bool IsFirstChildItem { get; set; }
        public bool IsLastChildItem { get; set; }
        public bool IsParentItem => ParentItem != null;
        public long? ParentGroupID { get; set; }
        public string ParentGroupName { get; set; }
        public bool IsBacklog { get; set; }

        private bool isNotSubmited;
        public bool IsNotSubmited
        {
            get => isNotSubmited;
            set => SetProperty(ref isNotSubmited, value, nameof(IsNotSubmited));
        }

        private bool isWorkInProgress;
        /// <summary>
        /// Copied from the event's IsWorkInProgress. The constructors read the event's
        /// WorkInProgress value only when this is true; otherwise WorkInProgress stays false.
        /// </summary>
        public bool IsWorkInProgress
        {
            get => isWorkInProgress;
            set => SetProperty(ref isWorkInProgress, value, nameof(IsWorkInProgress));
        }

        private bool workInProgress;
        public bool WorkInProgress
        {
            get => workInProgress;
            set => SetProperty(ref workInProgress, value, nameof(WorkInProgress));
        }

        public List<EventDetailsItem> Details { get; set; }

        private bool isTimeVisible;
        /// <summary>
        /// Starts true in both constructors; DayItem clears it on later items that repeat an
        /// earlier Time.
        /// </summary>
        public bool IsTimeVisible
        {
            get => isTimeVisible;
            set => SetProperty(ref isTimeVisible, value, nameof(IsTimeVisible));
        }

        private bool isDetailsVisible;
        public bool IsDetailsVisible
        {
            get => isDetailsVisible;
            set => SetProperty(ref isDetailsVisible, value, nameof(IsDetailsVisible));
        }

        #region ViewModel

        private ITranslatePlugin translator;
        public ITranslatePlugin Translator
        {
            // Resolved on first access from the Mvx container and cached.
            get => translator ?? (translator = Mvx.Resolve<ITranslatePlugin>());
        }

        private IMvxMessenger messenger;

        public IMvxMessenger Messenger
        {
            get => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());
        }

        private MvxCommand showDetailsCommand;
        /// <summary>
        /// Both commands are created on first access and reused after that.
        /// </summary>
        public MvxCommand ShowDetailsCommand => showDetailsCommand ?? (showDetailsCommand = new MvxCommand(OnDetails));

        private MvxCommand selectCommand;
        public MvxCommand SelectCommand => selectCommand ?? (selectCommand = new MvxCommand(OnSelect));

        #endregion

        public EventItem()
        {
        }

        /// <summary>
        /// Precondition: calendarEvents is non-empty and its items come from the single-event
        /// constructor, since the shared fields are read from the first element's Item.
        /// </summary>
        public EventItem(List<EventItem> calendarEvents)
        {
            GroupedEventItems = calendarEvents;

            var calendarEvent = calendarEvents.FirstOrDefault().Item;

            DateRun = calendarEvent.DateRun;
            StartTime = calendarEvent.StartTime;

            Details = new List<EventDetailsItem>();

            Details.Add(new EventDetailsItem(Translator.GetText("Location"), calendarEvent.LocationName));
            Details.Add(new EventDetailsItem(Translator.GetText("Process"), calendarEvent.ControlName));
            Details.Add(new EventDetailsItem(Translator.GetText("SubProcess"), calendarEvent.SubControlName));
            // Object and Question list every distinct name among the children, joined with ", ".
            Details.Add(new EventDetailsItem(Translator.GetText("Object"), calendarEvents.Select(x => x.Item.ObjectName).Distinct().ToList().ListToString(", ")));
            Details.Add(new EventDetailsItem(Translator.GetText("Question"), calendarEvents.Select(x => x.Item.QuestionName).Distinct().ToList().ListToString(", ")));
            Details.Add(new EventDetailsItem(Translator.GetText("Description"), calendarEvent.Description));

            if (GroupedEventItems != null && GroupedEventItems.Any())
            {
                HasProgress = true;
                if (GroupedEventItems.Any(x => !x.IsNotSubmited))
                {
                    // Integer percentage of answered children, rounded down: 2 of 3 answered gives
                    // 200 / 3 = 66. At 100, HasProgress is turned off, so a fully answered group
                    // shows no progress.
                    Progress = (GroupedEventItems.Count(x => !x.IsNotSubmited) * 100) / GroupedEventItems.Count;
                    if (Progress == 100)
                    {
                        HasProgress = false;
                    }
                }
                else
                {
                    Progress = 0;
                }
            }
            else
            {
                Progress = 0;
            }

            // Drops the " - " plus QuestionName suffix taken from the first child; for example, a
            // title "Check - Q1" with question "Q1" becomes "Check".
            Name = calendarEvent.Title.Replace($" - {calendarEvent.QuestionName}", string.Empty);
            // The group counts as not submitted while any child lacks an answer.
            IsNotSubmited = calendarEvents.Any(x => string.IsNullOrEmpty(x.Item.Answer));
            IsWorkInProgress = calendarEvents.Any(x => x.Item.IsWorkInProgress.HasValue && x.Item.IsWorkInProgress.Value == true);
            WorkInProgress = IsWorkInProgress ? calendarEvents.Any(x => x.Item.WorkInProgress.HasValue && x.Item.WorkInProgress.Value == true) : IsWorkInProgress;
            IsTimeVisible = true;
            // The local start time is passed through RoundToNearest with a 15-minute span and
            // formatted as HH:mm; the result is null when StartTime is null.
            Time = calendarEvent.StartTime?.ToLocalTime().RoundToNearest(TimeSpan.FromMinutes(15)).ToString("HH:mm");
        } 

        public EventItem(Event calendarEvent)
        {
            Item = calendarEvent;
            // Value on these nullable IDs throws InvalidOperationException when the record lacks
            // them, and Enum.Parse throws when QuestionType names no QuestionType member.
            questionID = calendarEvent.QuestionID.Value;
            objectID = calendarEvent.ObjectID.Value;
            locationID = calendarEvent.LocationID.Value;
            questionType = (QuestionType)Enum.Parse(typeof(QuestionType), calendarEvent.QuestionType);
            id = calendarEvent.ID.Value;
            DateRun = calendarEvent.DateRun;
            StartTime = calendarEvent.StartTime;
            // A sub-control ID takes precedence; otherwise ControlID must have a value.
            if (calendarEvent.SubControlID.HasValue)
            {
                controlID = calendarEvent.SubControlID.Value;
            }
            else
            {
                controlID = calendarEvent.ControlID.Value;
            }

            Details = new List<EventDetailsItem>();

            Details.Add(new EventDetailsItem(Translator.GetText("Location"), calendarEvent.LocationName));
            Details.Add(new EventDetailsItem(Translator.GetText("Process"), calendarEvent.ControlName));
            Details.Add(new EventDetailsItem(Translator.GetText("SubProcess"), calendarEvent.SubControlName));
            Details.Add(new EventDetailsItem(Translator.GetText("Object"), calendarEvent.ObjectName));
            Details.Add(new EventDetailsItem(Translator.GetText("Question"), calendarEvent.QuestionName));
            Details.Add(new EventDetailsItem(Translator.GetText("Description"), calendarEvent.Description));

            Name = calendarEvent.Title;
            ParentGroupID = calendarEvent.ParentGroupID;
            ParentGroupName = calendarEvent.ParentGroupName;
            IsNotSubmited = string.IsNullOrEmpty(calendarEvent.Answer);
            IsWorkInProgress = calendarEvent.IsWorkInProgress.GetValueOrDefault();
            WorkInProgress = IsWorkInProgress ? calendarEvent.WorkInProgress.GetValueOrDefault() : IsWorkInProgress;
            IsTimeVisible = true;
            Time = calendarEvent.StartTime?.ToLocalTime().RoundToNearest(TimeSpan.FromMinutes(15)).ToString("HH:mm");
        }

        private void OnDetails()
        {
            // Each call flips the panel between open and closed.
            IsDetailsVisible = !isDetailsVisible;
        }

        private void OnSelect()
        {
            // Collapses the details before announcing the selection to messenger subscribers.
            IsDetailsVisible = false;
            Messenger.Publish(new SelectedEventMessage(this){});
        }

        public static List<IEvent> GetGroupedList(List<EventItem> list)
        {
            List<IEvent> events = new List<IEvent>();
            // The key drops the time of day, so events are grouped per calendar date and the days
            // come out in ascending order.
            var groupedByDay = list.GroupBy(x => new DateTime(x.DateRun.Year, x.DateRun.Month, x.DateRun.Day)).OrderBy(x => x.Key).ToList();
            if (groupedByDay != null)
            {
                foreach (var group in groupedByDay)
                {
                    var key = group.Key;
                    // Null StartTime values sort before any set time.
                    var groupedByDayList = group.OrderBy(x => x.StartTime).ToList();
                    List<IEvent> itemsEvents = new List<IEvent>();
                    // Items with a ParentGroupID are grouped by it. Each group's members are
                    // merged by event type and wrapped in an EventItemHeader that carries the day
                    // and the group's ParentGroupName.
                    var headerEvents = groupedByDayList.Where(x => x.ParentGroupID.HasValue == true).GroupBy(x => x.ParentGroupID).Select(x => new EventItemHeader(GroupByEventType(x.ToList()), key, x.ToList().FirstOrDefault(y => y.ParentGroupID.HasValue == true)?.ParentGroupName)).ToList();
                    var itemEvents = groupedByDayList.Where(x => x.ParentGroupID.HasValue == false).ToList();
                    itemEvents = GroupByEventType(itemEvents);

                    itemsEvents.AddRange(headerEvents);
                    itemsEvents.AddRange(itemEvents);

                    // Headers and plain items are interleaved by StartTime; OrderBy is stable, so
                    // ties keep headers ahead of items.
                    itemsEvents = itemsEvents.OrderBy(x => x.StartTime).ToList();
                    events.AddRange(itemsEvents);
                }
            }      

            return events;
        }

        private static List<EventItem> GroupByEventType(List<EventItem> eventItems)
        {
            List<EventItem> list = new List<EventItem>();

            // Events sharing an EventTypeID become a single group item, and a lone event is kept
            // unchanged. The output follows the first appearance of each type: types A, B, A give
            // [group(A1, A3), B].
            foreach (var groupedEvent in eventItems.GroupBy(x => x.Item.EventTypeID).ToList())
            {
                if (groupedEvent.Count() > 1)
                {
                    var eventList = groupedEvent.ToList();
                    if (eventList != null && eventList.Any())
                    {
                        var item = new EventItem(eventList);
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
                else
                {
                    var item = groupedEvent.FirstOrDefault();
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds one EventItem per Event, in input order; it throws under the same conditions as
        /// the single-event constructor.
        /// </summary>
        public static List<EventItem> GetList(List<Event> list)
        {
            List<EventItem> eventList = new List<EventItem>();

            foreach (var calendarEvent in list)
            {
                eventList.Add(new EventItem(calendarEvent));
            }

            return eventList;

        }

        public override string ToString()
        {
            // A null StartTime contributes an empty string.
            return $"{Name} {StartTime.ToString()}";
        }
    }
}
