// Stand-in for AndroidX core's notifications (AndroidX.Core.App) and Android's pending intents
// (Android.App.PendingIntent): a posted notification is printed for the person at the host and kept on
// AndroidSystem's list; tapping it (Send on its content intent) starts what it holds.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.App
{
    [Register("androidx/core/app/NotificationCompat", DoNotGenerateAcw = true)]
    public partial class NotificationCompat : Java.Lang.Object
    {
        [Register("androidx/core/app/NotificationCompat$Builder", DoNotGenerateAcw = true)]
        public partial class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon) { notification.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetSound(Android.Net.Uri sound) { notification.Sound = sound; return this; }
            public Builder SetVibrate(long[] pattern) { notification.Vibrate = pattern; return this; }

            /// <summary>
            /// Each Build hands back the same Notification object, so setters called after Build
            /// change notifications already built; Android builds a new Notification on each call.
            /// </summary>
            public Notification Build() => notification;
        }
    }

    [Register("androidx/core/app/NotificationManagerCompat", DoNotGenerateAcw = true)]
    public sealed partial class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManagerCompat instance = new NotificationManagerCompat();

        public static NotificationManagerCompat From(Context context) => instance;

        public void Notify(int id, Notification notification)
        {
            AndroidSystem.Notify(id, notification);
        }

        public void Cancel(int id)
        {
            AndroidSystem.CancelNotification(id);
        }
    }
}

namespace Android.App
{
    [Register("android/app/Notification", DoNotGenerateAcw = true)]
    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public int Icon { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public Android.Net.Uri Sound { get; set; }
        public long[] Vibrate { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864,
    }

    [Register("android/app/PendingIntent", DoNotGenerateAcw = true)]
    public sealed partial class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly Intent intent;

        PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored in this stub, so each call gives a new,
            // separate intent. Android uses them to match, update or cancel an existing pending
            // intent.
            return new PendingIntent(context, intent);
        }

        public void Send()
        {
            context.StartActivity(intent);
        }
    }

    public static partial class AndroidSystem
    {
        static readonly System.Collections.Generic.Dictionary<int, Notification> notifications = new System.Collections.Generic.Dictionary<int, Notification>();

        public static System.Collections.Generic.IReadOnlyDictionary<int, Notification> Notifications
        {
            get { lock (notifications) { return new System.Collections.Generic.Dictionary<int, Notification>(notifications); } }
        }

        internal static void Notify(int id, Notification notification)
        {
            lock (notifications)
            {
                notifications[id] = notification;
            }
            Screen.WriteLine("[notification {0}] {1}: {2}", id, notification.Title, notification.Text);
        }

        internal static void CancelNotification(int id)
        {
            lock (notifications)
            {
                notifications.Remove(id);
            }
        }
    }
}
