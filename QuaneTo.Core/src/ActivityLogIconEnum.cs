/*
 * Eight activity log icon names, PlusCircle through MapMarker, numbered 0 to 7.
 */
namespace QuaneTo.Core
{
    public enum ActivityLogIconEnum
    {
        PlusCircle,
        Pen,
        UserFriends,
        Bolt,
        Tasks,
        Comment,
        Paperclip,
        MapMarker
    }
}
