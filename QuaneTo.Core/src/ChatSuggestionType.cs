/*
 * Three chat suggestion kinds, users, groups and statuses, numbered 0 to 2.
 */
namespace QuaneTo.Core
{
    public enum ChatSuggestionType
    {
        Users,
        Groups,
        Statuses
    }
}
