namespace QuaneTo.Core
{
    /// <summary>
    /// Progress state of a calendar event item.
    /// </summary>
    public enum EventItemStateEnum
    {
        Default,
        WorkInProgress,
        Done
    }
}
