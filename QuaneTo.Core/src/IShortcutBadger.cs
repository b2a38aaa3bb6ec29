/*
 * Sets a count on the shortcut badge, or removes that count.
 */
namespace QuaneTo.Core
{
    public interface IShortcutBadger
    {
        void ApplyCount(int count);
        void RemoveCount();
    }
}
