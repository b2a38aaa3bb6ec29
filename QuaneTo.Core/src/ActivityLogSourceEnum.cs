/*
 * Seven activity log sources, from attachment to user, numbered 0 to 6 in declared order.
 */
namespace QuaneTo.Core
{
    public enum ActivityLogSourceEnum
    {
        ActivityAttachment,
        ActivityComment,
        ActivityIssue,
        ActivityLocation,
        ActivityObject,
        ActivityPlanAssociation,
        ActivityUser
    }
}
