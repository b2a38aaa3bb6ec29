/*
 * Holds one comment on an activity: the text, the author's id and display name, and the creation
 * time.
 */
using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Comment on an activity.
    /// </summary>
    public class ActivityComment
    {
        public string CommentText { get; set; }

        public long? CreatedBy { get; set; }

        public string CreatedByName { get; set; }

        public DateTime? CreatedDate { get; set; }
    }
}
