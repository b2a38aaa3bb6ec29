namespace QuaneTo.DataAccess
{
    /// <summary>
    /// What a queued audit report transaction does.
    /// </summary>
    public enum AuditTransactionType
    {
        Report,
        Close
    }
}
