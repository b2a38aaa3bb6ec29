/*
 * Holds Firebase API key and application id pairs for testing, preprod and production, plus the
 * channel id that notifications are created under and posted to.
 */
namespace QuaneTo.Droid
{
    public class Constants
    {
        public const string API_KEY_TESTING = "YOUR_FIREBASE_API_KEY_TESTING";
        public const string APP_ID_TESTING = "YOUR_FIREBASE_APP_ID_TESTING";

        public const string API_KEY_PREPROD = "YOUR_FIREBASE_API_KEY_PREPROD";
        public const string APP_ID_PREPROD = "YOUR_FIREBASE_APP_ID_PREPROD";

        /// <summary>
        /// DroidPushNotification.Initialize reads only this production pair.
        /// </summary>
        public const string API_KEY_PRODUCTION = "YOUR_FIREBASE_API_KEY_PRODUCTION";
        public const string APP_ID_PRODUCTION = "YOUR_FIREBASE_APP_ID_PRODUCTION";

        public const string NOTIFICATION_CHANNEL_ID = "EllevoChannel";
    }
}
