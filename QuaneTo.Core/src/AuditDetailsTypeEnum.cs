/*
 * Three audit detail views, Details, Overview and Report, numbered 0 to 2.
 */
namespace QuaneTo.Core
{
    public enum AuditDetailsTypeEnum
    {
        Details,
        Overview,
        Report
    }
}
