namespace QuaneTo.Core
{
    /// <summary>
    /// Progress state of a calendar event item.
    /// </summary>
    public enum EventItemStateEnum
    {
        Default,
        WorkInProgress,
        Done,
        // The Android background colours name these two; no event item reports them.
        Position,
        Document
    }
}
