/*
 * Handles incoming Firebase messages. It reads the data payload and the notification part into a
 * MessageDataModel, applies the badge count, and posts a local notification only when there is a
 * title. Tapping the notification opens MainActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.Util;
using QuaneTo.Core;

using AndroidX.Core.App;
using Firebase.Messaging;

namespace QuaneTo.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseMessagingService
    {

        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            var data = new MessageDataModel();
            data.ParseAndSetData(message.Data);
            // Data-only messages have no notification part, so Title stays null; the badge is
            // still updated, but no notification is posted.
            data.Title = message.GetNotification()?.Title;
            data.Body = message.GetNotification()?.Body;
            data.Sound = message.GetNotification()?.Sound;

            var shortcutBadger = new DroidShortcutBadger();
            shortcutBadger.ApplyCount(data.BadgeCount);

            if (!string.IsNullOrEmpty(data.Title))
            {
                SendNotification(data);
            }
        }

        void SendNotification(MessageDataModel messageData)
        {
            // Ticks truncated to int serve as both the request code and the notification id, so
            // separate messages usually get separate ids and do not replace each other.
            var requestCode = (int)DateTime.Now.Ticks;

            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop reuses an existing MainActivity and finishes any activities above it.
            intent.AddFlags(ActivityFlags.ClearTop);
            var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);

            var notificationBuilder = new NotificationCompat.Builder(this, Constants.NOTIFICATION_CHANNEL_ID)
              .SetSmallIcon(Resource.Drawable.icon)
              .SetContentTitle(messageData.Title)
              .SetContentText(messageData.Body)
              .SetAutoCancel(true)
              .SetContentIntent(pendingIntent);

            // Any non-empty sound value uses the device's default notification sound; the named
            // sound itself is not looked up.
            if (!string.IsNullOrEmpty(messageData.Sound))
            {
                notificationBuilder.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));

                notificationBuilder.SetVibrate(new long[] { 1000 });
            }

            var notificationManager = NotificationManagerCompat.From(this);
            notificationManager.Notify(requestCode, notificationBuilder.Build());
        }

    }
}
