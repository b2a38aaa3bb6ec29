/*
 * Turns one raw activity-log record into a bindable display row with a kind, an optional source, a
 * date label, initials, a color, an icon and a translated message. The constructor first
 * classifies the record's string LogSource and LogItem into LogItem and LogSource. It then fills
 * the date text, the name fields and the message. The message step switches on both classified
 * values, so they must be set before it runs. All instances share one lazily resolved translation
 * plugin, and MapList turns a whole list of records into rows.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QuaneTo.Core
{
    public class ActivityLogModel : BaseMvxNotifyPropertyChanged
    {
        #region static

        /// <summary>
        /// Shared by every instance and filled on the first read of Translate, so later reads skip
        /// the container lookup.
        /// </summary>
        private static ITranslatePlugin translate;

        #endregion

        #region properties

        public ActivityLog Item { get; set; }

        public ActivityLogItemEnum LogItem { get; set; }

        public ActivityLogSourceEnum? LogSource { get; set; }

        public ActivityLogIconEnum Icon { get; set; }

        public MvxColor Color { get; set; }

        public string Initials { get; set; }

        public string Name { get; set; }

        public System.DateTime CreateDate { get; set; }

        public string CreateDateText { get; set; }

        public string Message { get; set; }

        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                {
                    translate = Mvx.Resolve<ITranslatePlugin>();
                }
                return translate;
            }
        }

        #endregion

        /// <summary>
        /// The order matters: InitActivityMessage reads LogItem and LogSource, so both must be set
        /// before it is called.
        /// </summary>
        public ActivityLogModel(ActivityLog item)
        {
            Item = item;

            LogItem = GetActivityLogType(item);
            LogSource = GetActivityLogRelatedObjectType(item);

            InitCreateDate(item);
            InitInitials(item);
            InitActivityMessage(item);
        }

        private void InitInitials(ActivityLog activityLog)
        {
            // Splits on single spaces, drops blank pieces and keeps each piece's first letter in
            // upper case. For example, "anna  de vries" gives A, D, V, and the initials become
            // "AV". A one-word name such as "Anna" gives "AA" because the first and last piece are
            // the same. A blank name leaves Initials null. CreatedByName must not be null, or
            // Split throws.
            var initials = activityLog.CreatedByName.Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Substring(0, 1).ToUpper()).ToList();
            if (initials != null && initials.Any())
            {
                Initials = string.Empty;
                Initials += initials.FirstOrDefault();
                Initials += initials.LastOrDefault();
            }

            Name = activityLog.CreatedByName;
            Color = ColorsUtil.Instance.GetBackgroundColorByText(activityLog.CreatedByName);
        }

        private void InitActivityMessage(ActivityLog activityLog)
        {
            switch (LogItem)
            {
                case ActivityLogItemEnum.ActivityCreated:
                    Icon = ActivityLogIconEnum.PlusCircle;
                    Message = Translate.GetText("ActivityLogCreatedActivity");
                    break;

                case ActivityLogItemEnum.ActivityUpdated:
                    Icon = ActivityLogIconEnum.Pen;
                    // The field name comes from the raw LogItem with "Created"/"Changed" removed
                    // and is looked up under an "ActivityLog" prefix. Only scheduled start and end
                    // dates are reparsed, from "2024-03-05 14:30:00" to "05 Mar 2024" in the
                    // current culture; a value in any other layout, or none, is shown as it came.
                    Message = string.Format(Translate.GetText("ActivityLogChanged"), Translate.GetText("ActivityLog" + GetActivityLogFieldName(activityLog.LogItem))) + " " + (IsDateTimeObject(activityLog.LogItem) && System.DateTime.TryParseExact(activityLog.RelatedValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var changedDate) ? changedDate.ToString("dd MMM yyyy", CultureInfo.CurrentCulture) : activityLog.RelatedValue) ;
                    break;

                // The icon and text are chosen by the parsed source. If LogSource is null or not
                // one of the listed values, Icon and Message keep their defaults. Comment entries
                // carry no RelatedValue, and location and object entries share the map-marker
                // icon.
                case ActivityLogItemEnum.ActivityRelationAdded:
                    if (LogSource == ActivityLogSourceEnum.ActivityUser)
                    {
                        Icon = ActivityLogIconEnum.UserFriends;
                        Message = Translate.GetText("ActivityLogAssignedNewUser") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityIssue)
                    {
                        Icon = ActivityLogIconEnum.Bolt;
                        Message = Translate.GetText("ActivityLogAttachedNewIssue") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityPlanAssociation)
                    {
                        Icon = ActivityLogIconEnum.Tasks;
                        Message = Translate.GetText("ActivityLogAddedNewPlan") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityComment)
                    {
                        Icon = ActivityLogIconEnum.Comment;
                        Message = Translate.GetText("ActivityLogLeftMessage");
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityAttachment)
                    {
                        Icon = ActivityLogIconEnum.Paperclip;
                        Message = Translate.GetText("ActivityLogUploadedNewFile") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityLocation)
                    {
                        Icon = ActivityLogIconEnum.MapMarker;
                        Message = Translate.GetText("ActivityLogAddedNewLocation") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityObject)
                    {
                        Icon = ActivityLogIconEnum.MapMarker;
                        Message = Translate.GetText("ActivityLogAddedNewObject") + " " + activityLog.RelatedValue;
                    }
                    break;

                // The source is ignored here, so every related-object update shows the same
                // comment icon and text.
                case ActivityLogItemEnum.ActivityRelationUpdated:
                    Icon = ActivityLogIconEnum.Comment;
                    Message = Translate.GetText("ActivityLogUpdatedMessage");
                    break;

                // Mirrors the added branch with removal texts. The same icon for each source and
                // the same fallback apply when the source is unparsed or unlisted.
                case ActivityLogItemEnum.ActivityRelationRemoved:
                    if (LogSource == ActivityLogSourceEnum.ActivityUser)
                    {
                        Icon = ActivityLogIconEnum.UserFriends;
                        Message = Translate.GetText("ActivityLogUnassignedUser") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityIssue)
                    {
                        Icon = ActivityLogIconEnum.Bolt;
                        Message = Translate.GetText("ActivityLogDetachedIssue") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityPlanAssociation)
                    {
                        Icon = ActivityLogIconEnum.Tasks;
                        Message = Translate.GetText("ActivityLogRemovedPlan") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityComment)
                    {
                        Icon = ActivityLogIconEnum.Comment;
                        Message = Translate.GetText("ActivityLogRemovedMessage");
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityAttachment)
                    {
                        Icon = ActivityLogIconEnum.Paperclip;
                        Message = Translate.GetText("ActivityLogDeletedFile") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityLocation)
                    {
                        Icon = ActivityLogIconEnum.MapMarker;
                        Message = Translate.GetText("ActivityLogRemovedLocation") + " " + activityLog.RelatedValue;
                    }
                    else if (LogSource == ActivityLogSourceEnum.ActivityObject)
                    {
                        Icon = ActivityLogIconEnum.MapMarker;
                        Message = Translate.GetText("ActivityLogRemovedObject") + " " + activityLog.RelatedValue;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a shorter label for newer entries. An entry from today shows only the short time.
        /// An earlier day this year shows "d MMM" plus the time, such as "5 Mar" and the time. Any
        /// other year shows "dd MMM yyyy" plus the time, such as "05 Mar 2023" and the time.
        /// CreatedDate is compared as it is against local DateTime.Now, with no time-zone
        /// conversion.
        /// </summary>
        private void InitCreateDate(ActivityLog activityLog)
        {
            CreateDate = activityLog.CreatedDate;

            if(System.DateTime.Now.Year == CreateDate.Year)
            {
                // Because the year already matched, equal day and month here mean the same
                // calendar date.
                if (System.DateTime.Now.Day == CreateDate.Day
                    && System.DateTime.Now.Month == CreateDate.Month)
                {
                    CreateDateText = CreateDate.ToString("t", CultureInfo.CurrentCulture);
                } else
                {
                    CreateDateText = CreateDate.ToString("d MMM", CultureInfo.CurrentCulture) + " " + CreateDate.ToString("t", CultureInfo.CurrentCulture);
                }
            } else
            {
                CreateDateText = CreateDate.ToString("dd MMM yyyy", CultureInfo.CurrentCulture) + " " + CreateDate.ToString("t", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The comparisons are exact and case-sensitive. Source "Activity" with item "Created" is
        /// the activity's own creation. Any other source is a related object: "Created" means
        /// added, "Updated" means updated, and any other item, null included, counts as removed.
        /// Source "Activity" with any other item, such as "ScheduledEndDateChanged", is a field
        /// change.
        /// </summary>
        private ActivityLogItemEnum GetActivityLogType(ActivityLog activityLog)
        {
            if (activityLog.LogSource == "Activity"
                && activityLog.LogItem == "Created")
            {
                return ActivityLogItemEnum.ActivityCreated;
            }

            if (IsRelatedObject(activityLog.LogSource))
            {
                if (activityLog.LogItem == "Created")
                {
                    return ActivityLogItemEnum.ActivityRelationAdded;
                }
                else if (activityLog.LogItem == "Updated")
                {
                    return ActivityLogItemEnum.ActivityRelationUpdated;
                }
                else
                {
                    return ActivityLogItemEnum.ActivityRelationRemoved;
                }
            }

            return ActivityLogItemEnum.ActivityUpdated;
        }

        /// <summary>
        /// Anything other than exactly "Activity" counts as related, including null or an empty
        /// string.
        /// </summary>
        private bool IsRelatedObject(string logSource)
        {
            return logSource != "Activity";
        }

        /// <summary>
        /// The generic Enum.TryParse matches member names case-sensitively and also accepts numeric
        /// strings. A null or unmatched source returns null, and the message branches that test the
        /// source then fall through.
        /// </summary>
        private ActivityLogSourceEnum? GetActivityLogRelatedObjectType(ActivityLog activityLog)
        {
            ActivityLogSourceEnum parsedLogSource;
            if (System.Enum.TryParse(activityLog.LogSource, out parsedLogSource))
            {
                return parsedLogSource;
            } else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes every occurrence of both words, not just a suffix. For example,
        /// "ScheduledStartDateChanged" becomes "ScheduledStartDate".
        /// </summary>
        private string GetActivityLogFieldName(string logItem)
        {
            return logItem.Replace("Created", "").Replace("Changed", "");
        }

        /// <summary>
        /// Only these two exact item strings get their value reparsed as a date; every other change
        /// shows RelatedValue unchanged.
        /// </summary>
        private bool IsDateTimeObject(string logItem)
        {
            return logItem == "ScheduledStartDateChanged" || logItem == "ScheduledEndDateChanged";
        }

        /// <summary>
        /// A null or empty input yields a new empty list, so callers never receive null.
        /// </summary>
        public static List<ActivityLogModel> MapList(List<ActivityLog> input)
        {
            var output = new List<ActivityLogModel>();

            if (input?.Any() == true)
            {
                output = input.Select(x => new ActivityLogModel(x)).ToList();
            }

            return output;
        }
    }
}
