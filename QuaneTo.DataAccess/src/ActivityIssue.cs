namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Issue (case transaction) assigned to an activity.
    /// </summary>
    public class ActivityIssue
    {
        public long CaseTransactionID { get; set; }

        public string UserName { get; set; }

        public string Note { get; set; }
    }
}
