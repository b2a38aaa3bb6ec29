/*
 * Five activity detail tabs, Info through Logs, numbered 0 to 4.
 */
namespace QuaneTo.Core
{
    public enum ActivityDetailsTab
    {
        Info,
        Issues,
        Attachments,
        Messages,
        Logs
    }
}
