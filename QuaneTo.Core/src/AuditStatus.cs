/*
 * Three audit states, Open, InProgress and Blocked, numbered 0 to 2.
 */
namespace QuaneTo.Core
{
    public enum AuditStatus
    {
        Open,
        InProgress,
        Blocked
    }
}
