// Stand-in for the ShortcutBadger binding (XamarinShortcutBadger.ShortcutBadger): the count on the
// app's launcher icon. The stand-in device's launcher is the host: it supports a badge, and a change
// of the count is shown to the person at the host (AndroidSystem.Screen).
using Android.App;
using Android.Content;
using Android.Runtime;

namespace XamarinShortcutBadger
{
    [Register("me/leolin/shortcutbadger/ShortcutBadger", DoNotGenerateAcw = true)]
    public sealed partial class ShortcutBadger : Java.Lang.Object
    {
        static readonly object sync = new object();
        static int count;

        ShortcutBadger()
        {
        }

        public static bool ApplyCount(Context context, int badgeCount)
        {
            lock (sync)
            {
                count = badgeCount < 0 ? 0 : badgeCount;
                AndroidSystem.Screen.WriteLine(count == 0 ? "[badge] none" : "[badge] " + count);
            }
            return true;
        }

        public static bool RemoveCount(Context context)
        {
            return ApplyCount(context, 0);
        }

        public static bool IsBadgeCounterSupported(Context context)
        {
            return true;
        }
    }
}
