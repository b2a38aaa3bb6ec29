using System;
using System.Collections.Generic;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Activity as the server sends it and as it is cached per organisation; the assigned lists
    /// come only with a single activity and are not stored.
    /// </summary>
    public class Activity : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ActivityID;
            }
        }

        [PrimaryKey]
        public long ActivityID { get; set; }

        public long Organisation { get; set; }

        public string Title { get; set; }

        public string Note { get; set; }

        public long? ActivityStatusCodeID { get; set; }

        public long? ActivityPriorityCodeID { get; set; }

        public long? ActivityTypeCodeID { get; set; }

        public string StatusText { get; set; }

        public string PriorityText { get; set; }

        public long PriorityLevel { get; set; }

        public string TypeText { get; set; }

        public DateTime? ScheduledStartDate { get; set; }

        public DateTime? ScheduledEndDate { get; set; }

        public bool IsRemoved { get; set; }

        /// <summary>
        /// Filled from the cached statuses when the activities are read.
        /// </summary>
        public ActivityStatusCodeTypeEnum StatusCodeType { get; set; }

        [Ignore]
        public List<ActivityUser> AssignedTo { get; set; }

        [Ignore]
        public List<ActivityIssue> AssignedIssues { get; set; }

        [Ignore]
        public List<ActivityComment> Comments { get; set; }

        [Ignore]
        public List<ActivityAttachment> Attachments { get; set; }

        [Ignore]
        public List<ActivityPlan> Plans { get; set; }
    }
}
