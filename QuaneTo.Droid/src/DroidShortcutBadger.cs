/*
 * Sets or clears the number badge on the launcher icon through ShortcutBadger, but only on
 * launchers that the library reports as supported; on others it logs and does nothing.
 * ParseBadgeAndApply takes badge text instead: for example "5" applies 5, while "five" or null
 * logs a warning and leaves the badge alone.
 */
using Android.Content;
using AndroidX.Core.App;
using QuaneTo.Core;
using Galnolio.MvvmCross.Logger;
using MvvmCross.Platform.Droid.Platform;

namespace QuaneTo.Droid
{
    public class DroidShortcutBadger : IShortcutBadger
    {
        public void ApplyCount(int badgeCount)
        {
            if (IsDeviceSupportBadgeCounter())
            {
                XamarinShortcutBadger.ShortcutBadger.ApplyCount(Android.App.Application.Context, badgeCount);
            }
        }

        public void RemoveCount()
        {
            if (IsDeviceSupportBadgeCounter())
            {
                XamarinShortcutBadger.ShortcutBadger.RemoveCount(Android.App.Application.Context);
            }
        }

        /// <summary>
        /// Support is checked on every call, so each call on an unsupported launcher writes one
        /// info log.
        /// </summary>
        private bool IsDeviceSupportBadgeCounter()
        {
            if (XamarinShortcutBadger.ShortcutBadger.IsBadgeCounterSupported(Android.App.Application.Context))
            {
                return true;
            }

            Logger.Instance.Info($"Device not support Shortcut Badge Counter");
            return false;
        }

        public static void ParseBadgeAndApply(string badgeText)
        {
            int badge;
            var success = int.TryParse(badgeText, out badge);
            if (!success)
            {
                Logger.Instance.Warning($"Firebase Cloud Message. Badge value is not a number: {badgeText}.");
                return;
            }

            // Unlike the instance methods, this static path does not log when the launcher is
            // unsupported.
            if (XamarinShortcutBadger.ShortcutBadger.IsBadgeCounterSupported(Android.App.Application.Context))
            {
                XamarinShortcutBadger.ShortcutBadger.ApplyCount(Android.App.Application.Context, badge);
            }
        }

    }
}
