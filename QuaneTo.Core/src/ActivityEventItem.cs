/*
 * Wraps a data-access Activity as a calendar event row. The constructor copies display fields from
 * the activity into bindable properties. The commands publish messenger messages that carry the
 * item itself, so a listener can react to selection or completion. ChangeActivityStatus writes a
 * new status into both the wrapped Activity and the bindable StatusText and IsCompleted, which
 * keeps the two in step.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using QuaneTo.Core.Messages;

namespace QuaneTo.Core
{
    public class ActivityEventItem: BaseMvxNotifyPropertyChanged, IEvent
    {
        public Activity Item { get; set; }

        public DateTime DateRun { get; set; }

        public DateTime? StartTime { get; set; }

        public Boolean IsTimeVisible { get; set; }

        public string Time { get; set; }

        public Boolean IsHightlighted { get; set; }

        private bool isCompleted;
        public bool IsCompleted
        {
            get { return isCompleted; }
            set { SetProperty(ref isCompleted, value); }
        }

        private string statusText;
        public string StatusText
        {
            get { return statusText; }
            set { SetProperty(ref statusText, value); }
        }

        private string activityIdText;
        public string ActivityIdText
        {
            get { return activityIdText; }
            set { SetProperty(ref activityIdText, value); }
        }

        private string typeText;
        public string TypeText
        {
            get { return typeText; }
            set { SetProperty(ref typeText, value); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        private long priorityLevel;
        public long PriorityLevel
        {
            get { return priorityLevel; }
            set { SetProperty(ref priorityLevel, value); }
        }

        IMvxMessenger messenger;

        /// <summary>
        /// Resolved from the Mvx container on first use and then cached per instance, so the
        /// container must be set up before either command runs.
        /// </summary>
        public IMvxMessenger Messenger
        {
            get
            {
                return messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());
            }
        }

        #region Commands

        private MvxCommand selectCommand;

        public MvxCommand SelectCommand
        {
            get
            {
                // Created once and reused, so bindings always get the same command instance.
                return selectCommand ?? (selectCommand = new MvxCommand(OnSelect));
            }
        }

        private MvxCommand completeActivityCommand;

        public MvxCommand CompleteActivityCommand
        {
            get
            {
                return completeActivityCommand ?? (completeActivityCommand = new MvxCommand(() =>
                {
                    // Only announces the request. The item's own status stays unchanged until
                    // ChangeActivityStatus is called.
                    Messenger.Publish(new CompleteCalendarActivityMessage(this));
                }));
            }
        }

        #endregion

        public ActivityEventItem(Activity activity, DateTime? date)
        {
            Item = activity;

            // Completed is the only status that marks the row as completed; any other status, or a
            // null one, gives false.
            IsCompleted = activity.StatusCodeType == ActivityStatusCodeTypeEnum.Completed;

            // For example, ActivityID 42 gives "# 42".
            ActivityIdText = $"# {activity.ActivityID}";

            StatusText = activity.StatusText;

            // Null-conditional, so a null TypeText stays null instead of throwing.
            TypeText = activity.TypeText?.ToUpper();

            Title = activity.Title;

            PriorityLevel = activity.PriorityLevel;

            // An explicit date wins. When date is null, the activity's ScheduledStartDate must
            // have a value or .Value throws. DateRun and StartTime always receive the same value.
            DateRun = date != null
                ? date.Value
                : activity.ScheduledStartDate.Value;

            StartTime = date != null
                ? date.Value
                : activity.ScheduledStartDate.Value;

            IsTimeVisible = false;

            Time = null;
        }

        void OnSelect()
        {
            Messenger.Publish(new SelectedEventMessage(this));
        }

        public void ChangeActivityStatus(ActivityStatus activityStatus)
        {
            Item.StatusText = activityStatus.StatusText;
            Item.ActivityStatusCodeID = activityStatus.StatusCodeID;
            // A null status code type falls back to Planned, so this method never leaves the
            // wrapped activity with a null type.
            Item.StatusCodeType = (ActivityStatusCodeTypeEnum?)activityStatus.StatusCodeType ?? ActivityStatusCodeTypeEnum.Planned;

            StatusText = activityStatus.StatusText;
            // Computed from the just-updated Item, so IsCompleted matches the status written
            // above.
            IsCompleted = Item.StatusCodeType == ActivityStatusCodeTypeEnum.Completed;
        }
    }
}
