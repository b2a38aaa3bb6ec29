/*
 * Five activity log entry kinds: created, updated, and a relation added, updated or removed.
 */
namespace QuaneTo.Core
{
    public enum ActivityLogItemEnum
    {
        ActivityCreated,
        ActivityUpdated,
        ActivityRelationAdded,
        ActivityRelationUpdated,
        ActivityRelationRemoved
    }
}
