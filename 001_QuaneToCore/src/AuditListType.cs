namespace QuaneTo.Core
{
    /// <summary>
    /// Filter for audit lists.
    /// </summary>
    public enum AuditListType
    {
        Open,
        Finished
    }
}
