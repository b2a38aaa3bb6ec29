using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// One entry of an activity's history: what changed (LogSource, LogItem) and the value it
    /// concerns.
    /// </summary>
    public class ActivityLog
    {
        public string LogSource { get; set; }

        public string LogItem { get; set; }

        public string RelatedValue { get; set; }

        public string CreatedByName { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
