namespace QuaneTo.DataAccess
{
    /// <summary>
    /// What a queued audit comment transaction does.
    /// </summary>
    public enum AuditCommentTransactionActionEnum
    {
        Add,
        Edit,
        Delete
    }
}
