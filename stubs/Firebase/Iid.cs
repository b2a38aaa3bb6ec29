// Stand-in for the Firebase Instance ID binding (Firebase.Iid): the device's registration token, made
// on this device once a Firebase app is initialised (no Firebase server gives one out here), and the
// service base whose OnTokenRefresh the app overrides.
using System;
using System.Linq;
using System.Security.Cryptography;
using Android.App;
using Android.Runtime;

namespace Firebase.Iid
{
    [Register("com/google/firebase/iid/FirebaseInstanceId", DoNotGenerateAcw = true)]
    public sealed partial class FirebaseInstanceId : Java.Lang.Object
    {
        readonly object sync = new object();
        string token;

        FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>Null while no Firebase app is initialised.</summary>
        public string Token
        {
            get
            {
                lock (sync)
                {
                    if (token == null && FirebaseApp.GetApps(Application.Context).Any())
                    {
                        token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(48)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                    }
                    return token;
                }
            }
        }

        public void DeleteInstanceId()
        {
            lock (sync)
            {
                token = null;
            }
            Firebase.Messaging.FirebaseMessaging.Instance.Forget();
        }
    }

    [Register("com/google/firebase/iid/FirebaseInstanceIdService", DoNotGenerateAcw = true)]
    public partial class FirebaseInstanceIdService : Service
    {
        public FirebaseInstanceIdService()
        {
        }

        protected FirebaseInstanceIdService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnTokenRefresh()
        {
        }
    }
}
