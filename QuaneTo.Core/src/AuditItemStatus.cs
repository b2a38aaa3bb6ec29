/*
 * Four audit item states, Open, InProgress, Correct and Incorrect, numbered 0 to 3.
 */
namespace QuaneTo.Core
{
    public enum AuditItemStatus
    {
        Open,
        InProgress,
        Correct,
        Incorrect
    }
}
