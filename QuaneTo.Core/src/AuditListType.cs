namespace QuaneTo.Core
{
    /// <summary>
    /// Filter for audit lists.
    /// </summary>
    public enum AuditListType
    {
        Open,
        Finished,
        // The Android list has a row layout for it; no audit is given this type.
        Switch
    }
}
