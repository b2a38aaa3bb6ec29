// Stand-in for Mono.Android's notification manager (Android.App.NotificationManager) and channels.
using System;
using Android.Runtime;

namespace Android.App
{
    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1,
    }

    [Register("android/app/NotificationChannel", DoNotGenerateAcw = true)]
    public sealed partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    [Register("android/app/NotificationManager", DoNotGenerateAcw = true)]
    public partial class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        /// <summary>
        /// The channel is dropped here, where Android registers it with the system so that later
        /// notifications posted on its id use its settings.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        public void Notify(int id, Notification notification)
        {
            AndroidSystem.Notify(id, notification);
        }

        public void Cancel(int id)
        {
            AndroidSystem.CancelNotification(id);
        }

        public void CancelAll()
        {
            foreach (var id in AndroidSystem.Notifications.Keys)
            {
                AndroidSystem.CancelNotification(id);
            }
        }
    }
}
