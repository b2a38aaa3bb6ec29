/*
 * Three chat issue groupings: mine, assigned to me, or assigned to a group.
 */
namespace QuaneTo.Core
{
    public enum ChatIssueTypeEnum
    {
        MyIssues,
        AssignedToMe,
        AssignedToGroup
    }
}
