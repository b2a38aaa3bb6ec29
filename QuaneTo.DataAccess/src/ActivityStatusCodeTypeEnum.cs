namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Kind of an activity status; the server sends it as an integer, 2 meaning completed.
    /// </summary>
    public enum ActivityStatusCodeTypeEnum
    {
        Planned = 0,
        Open = 1,
        Completed = 2
    }
}
