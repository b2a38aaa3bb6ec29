namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Log level; its name is sent as the log's Type, so each spelling stays its own value.
    /// </summary>
    public enum LogType
    {
        Debug,
        Info,
        Warning,
        WARNING,
        Error,
        ERROR,
        CRITICAL,
        Fatal,
        Crash,
        IncorrectLog
    }
}
