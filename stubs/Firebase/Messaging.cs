// Stand-in for the Firebase Cloud Messaging binding (Firebase.Messaging): the topics this device is
// subscribed to (readable, so that the host, which plays Firebase's part, delivers a push to a topic
// only to a subscribed device), the message a push delivers and the service base whose
// OnMessageReceived the app overrides. No Firebase server sends pushes here.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;

namespace Firebase.Messaging
{
    [Register("com/google/firebase/messaging/FirebaseMessaging", DoNotGenerateAcw = true)]
    public sealed partial class FirebaseMessaging : Java.Lang.Object
    {
        readonly HashSet<string> topics = new HashSet<string>();

        FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>The topics this device is subscribed to.</summary>
        public IReadOnlyCollection<string> Topics
        {
            get { lock (topics) { return topics.ToArray(); } }
        }

        public void SubscribeToTopic(string topic)
        {
            lock (topics)
            {
                topics.Add(topic);
            }
        }

        public void UnsubscribeFromTopic(string topic)
        {
            lock (topics)
            {
                topics.Remove(topic);
            }
        }

        /// <summary>A deleted instance id takes its subscriptions with it.</summary>
        internal void Forget()
        {
            lock (topics)
            {
                topics.Clear();
            }
        }
    }

    [Register("com/google/firebase/messaging/FirebaseMessagingService", DoNotGenerateAcw = true)]
    public partial class FirebaseMessagingService : Service
    {
        public FirebaseMessagingService()
        {
        }

        protected FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    [Register("com/google/firebase/messaging/RemoteMessage", DoNotGenerateAcw = true)]
    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        public RemoteMessage(IDictionary<string, string> data, Notification notification)
        {
            Data = data ?? new Dictionary<string, string>();
            this.notification = notification;
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>Null for a data-only message.</summary>
        public Notification GetNotification()
        {
            return notification;
        }

        [Register("com/google/firebase/messaging/RemoteMessage$Notification", DoNotGenerateAcw = true)]
        public partial class Notification : Java.Lang.Object
        {
            public Notification(string title, string body, string sound)
            {
                Title = title;
                Body = body;
                Sound = sound;
            }

            public string Title { get; }

            public string Body { get; }

            public string Sound { get; }
        }
    }
}
