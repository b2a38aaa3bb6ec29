/*
 * Groups a set of event items under one header row. The constructor sorts the events and links
 * each back to this header. It marks the first and last child, and derives the header's highlight,
 * unsubmitted flag, completion percentage and displayed start time from them. ExpandCommand then
 * only toggles IsExpanded for the view. The parameterless constructor leaves every derived value
 * at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class EventItemHeader : BaseMvxNotifyPropertyChanged, IEvent
    {
        public System.DateTime DateRun { get; set; }

        bool isHightlighted;
        public bool IsHightlighted
        {
            get { return isHightlighted; }
            set { SetProperty(ref isHightlighted, value); }
        }

        string title;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        int progress;
        public int Progress
        {
            get { return progress; }
            set { SetProperty(ref progress, value); }
        }

        string time;
        public string Time
        {
            get { return time; }
            set { SetProperty(ref time, value); }
        }

        bool isTimeVisible;
        public bool IsTimeVisible
        {
            get { return isTimeVisible; }
            set { SetProperty(ref isTimeVisible, value); }
        }

        public System.DateTime? StartTime { get; set; }

        List<EventItem> events;
        public List<EventItem> Events
        {
            get { return events; }
            set { SetProperty(ref events, value); }
        }

        bool isNotSubmited;
        public bool IsNotSubmited
        {
            get { return isNotSubmited; }
            set { SetProperty(ref isNotSubmited, value); }
        }

        bool isExpanded;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { SetProperty(ref isExpanded, value); }
        }

        MvxCommand expandCommand;
        public MvxCommand ExpandCommand
        {
            get
            {
                return expandCommand ?? (expandCommand = new MvxCommand(
                    () =>
                        {
                            IsExpanded = !IsExpanded;
                        }));
            }
        }

        public EventItemHeader()
        {
        }

        public EventItemHeader(List<EventItem> events, System.DateTime dateRun, string title)
        {
            this.Title = title;

            // The second OrderBy decides the final order, so events are sorted by StartTime.
            // Because LINQ ordering is stable, events with equal start times stay in Name order.
            this.Events = events.OrderBy(x => x.Name).OrderBy(x => x.StartTime).ToList();

            if (this.Events != null && this.Events.Any())
            {
                if (this.Events.Any(x=> x.IsHightlighted))
                {
                    this.IsHightlighted = true;
                }
                foreach (var item in this.Events)
                {
                    item.ParentItem = this;
                }

                // Flags the ends of the sorted list so the view can draw the group's first and
                // last child differently.
                this.Events.FirstOrDefault().IsFirstChildItem = true;
                this.Events.LastOrDefault().IsLastChildItem = true;
            }

            // True when at least one event is still not submitted, since the submitted count then
            // falls short of the total.
            this.IsNotSubmited = events.Count(x => !x.IsNotSubmited) != events.Count;

            // Counts completion per grouped item when an event has groups, otherwise per event.
            // For example, one event with 3 groups (2 submitted) plus one submitted plain event
            // gives total 4 and completed 3.
            var total = 0;
            var totalCompleted = 0;
            foreach (var item in events)
            {
                if (item.GroupedEventItems != null && item.GroupedEventItems.Any())
                {
                    total = total + item.GroupedEventItems.Count();
                    totalCompleted = totalCompleted + item.GroupedEventItems.Count(x => !x.IsNotSubmited);
                }
                else
                {
                    total++;

                    if (!item.IsNotSubmited)
                        totalCompleted++;
                }
            }

            // Integer percentage, rounded down: 3 of 4 gives 75 and 2 of 3 gives 66. Total is
            // positive whenever any item is completed.
            if (totalCompleted > 0)
                this.Progress = (totalCompleted * 100 / total);
            else
                this.Progress = 0;

            this.DateRun = dateRun;

            this.StartTime = this.Events.FirstOrDefault()?.StartTime;
            this.IsTimeVisible = true;
            // The earliest sorted event's start, shown in local time, rounded by RoundToNearest to
            // a 15-minute step and formatted as 24-hour HH:mm; null when there are no events.
            this.Time = this.StartTime?.ToLocalTime().RoundToNearest(TimeSpan.FromMinutes(15)).ToString("HH:mm");
        }
    }
}
