using System;

namespace QuaneTo.Core
{
    /// <summary>
    /// Lets only the first of several failing calls run the session-expired flow (alert and
    /// logout); the guard is released when the user signs in again.
    /// </summary>
    public static class SessionExpireHelper
    {
        private static readonly object sync = new object();
        private static bool isHandled;

        public static void HandleSessionExpire(Action onExpire)
        {
            lock (sync)
            {
                if (isHandled)
                {
                    return;
                }
                isHandled = true;
            }
            onExpire?.Invoke();
        }

        public static void ReleaseHandler()
        {
            lock (sync)
            {
                isHandled = false;
            }
        }
    }
}
