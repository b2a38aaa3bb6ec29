/*
 * Implements IPushNotification on Firebase. It initializes the Firebase app with the production
 * key pair, subscribes to and unsubscribes from topics, and deletes the instance id on logout. It
 * also runs as a service for Firebase instance-id events. On a token refresh it checks for Google
 * Play services and creates the notification channel that FirebaseNotificationService posts to.
 * Topic names are "organisation_", "user_" or "group_" followed by an id, with spaces replaced by
 * underscores.
 */
using Android.App;
using Android;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Firebase;
using Android.Util;
using Galnolio.MvvmCross.Logger;
using QuaneTo.Core;
using Firebase.Messaging;
using Android.Gms.Common;
using Android.Content;
using System.Threading.Tasks;
using Firebase.Iid;
using System;
using MvvmCross.Platform;
using QuaneTo.Droid;
using XamarinShortcutBadger;
using DroidShortcutBadger = QuaneTo.Droid.DroidShortcutBadger;
using MvvmCross.Platform.Platform;

namespace QuaneTo.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class DroidPushNotification : FirebaseInstanceIdService, IPushNotification
    {
        // On each refresh, Play services availability is checked again (alerting the user if they
        // are missing) and the notification channel is created.
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            IsPlayServicesAvailable();
            CreateNotificationChannel();
        }

        public void Initialize()
        {
            var apiKey = Constants.API_KEY_PRODUCTION;
            var appId = Constants.APP_ID_PRODUCTION;
            // The app is initialized only when none exists yet, so a second Initialize call does
            // not register a second default app.
            if (Firebase.FirebaseApp.GetApps(Application.Context).Count == 0)
            {
                Firebase.FirebaseApp.InitializeApp(Application.Context, new FirebaseOptions.Builder().SetApiKey(apiKey).SetApplicationId(appId).Build());
            }

            var token = FirebaseInstanceId.Instance.Token;
        }

        public void SubscribeToTopic(string topic)
        {
            // A null or empty topic is ignored rather than sent to Firebase.
            if (string.IsNullOrEmpty(topic))
            {
                return;
            }

            FirebaseMessaging.Instance.SubscribeToTopic(ParseSubscriptionTag(topic));
        }

        public void SubscribeToOrganisationTopic(string organisationId)
        {
            // The tag is parsed here and again inside SubscribeToTopic; this is harmless because
            // parsing twice gives the same result ("group_My Team" becomes "group_My_Team" both
            // times). A null id still yields the non-empty "organisation_".
            SubscribeToTopic(ParseSubscriptionTag($"organisation_{organisationId}"));
        }

        public void SubscribeToUserTopic(string userId)
        {
            SubscribeToTopic(ParseSubscriptionTag($"user_{userId}"));
        }

        public void SubscribeToGroupTopic(string groupName)
        {
            SubscribeToTopic(ParseSubscriptionTag($"group_{groupName}"));
        }

        public void UnsubscribeFromTopic(string topic)
        {
            if (string.IsNullOrEmpty(topic))
            {
                return;
            }

            FirebaseMessaging.Instance.UnsubscribeFromTopic(ParseSubscriptionTag(topic));
        }

        public void UnsubscribeFromOrganisationTopic(string organisationId)
        {
            UnsubscribeFromTopic(ParseSubscriptionTag($"organisation_{organisationId}"));
        }

        public void UnsubscribeFromUserTopic(string userId)
        {
            UnsubscribeFromTopic(ParseSubscriptionTag($"user_{userId}"));
        }

        public void UnsubscribeFromGroupTopic(string groupName)
        {
            UnsubscribeFromTopic(ParseSubscriptionTag($"group_{groupName}"));
        }

        // DeleteInstanceId blocks on network work, so it runs on a background task. A failure is
        // only logged, and the caller is not told.
        public void Logout()
        {
            Task.Run(() =>
            {
                try
                {
                    FirebaseInstanceId.Instance.DeleteInstanceId();
                }
                catch (System.Exception ex)
                {
                    Logger.Instance.Error($"Can not logout Firebase Clound Message. Error Message {ex.Message}");
                }
            });
        }

        // Only spaces are replaced; null is returned unchanged.
        private string ParseSubscriptionTag(string tag)
        {
            if (tag == null)
            {
                return tag;
            }

            return tag.Replace(" ", "_");
        }

        private bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                var notificator = Mvx.Resolve<INotificator>();
                var translate = Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>();
                // Resolvable errors show Google's own error text, while unsupported devices get a
                // fixed message. Both return false, which OnTokenRefresh ignores.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    var message = GoogleApiAvailability.Instance.GetErrorString(resultCode);

                    Logger.Instance.Info($"Google Services is not available: {message}");
                    notificator.ShowAlert(translate.GetText("GoogleServiceNotAvailable"), message);

                }
                else
                {
                    Logger.Instance.Info("Google Services: This device is not supported");
                    notificator.ShowAlert(translate.GetText("GoogleServiceDeviceNotSupported"));
                }

                return false;
            }
            else
            {

                return true;
            }
        }

        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            var channel = new NotificationChannel(Constants.NOTIFICATION_CHANNEL_ID, "Ellevo Notification Channel", NotificationImportance.High);
            // Public visibility shows the full notification content on the lock screen.
            channel.LockscreenVisibility = NotificationVisibility.Public;
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
