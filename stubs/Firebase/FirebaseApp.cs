// Stand-in for the Firebase app binding (Firebase.FirebaseApp, Firebase.FirebaseOptions): the apps
// initialised in this process, each with the options it was given.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Firebase
{
    [Register("com/google/firebase/FirebaseApp", DoNotGenerateAcw = true)]
    public sealed partial class FirebaseApp : Java.Lang.Object
    {
        static readonly List<FirebaseApp> apps = new List<FirebaseApp>();

        FirebaseApp(FirebaseOptions options)
        {
            Options = options;
        }

        internal FirebaseOptions Options { get; }

        public static IList<FirebaseApp> GetApps(Context context)
        {
            lock (apps)
            {
                return apps.ToArray();
            }
        }

        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
        {
            // Each call adds another app, even with the same options; Firebase throws when the
            // default app is initialised a second time.
            var app = new FirebaseApp(options);
            lock (apps)
            {
                apps.Add(app);
            }
            return app;
        }
    }

    [Register("com/google/firebase/FirebaseOptions", DoNotGenerateAcw = true)]
    public sealed partial class FirebaseOptions : Java.Lang.Object
    {
        FirebaseOptions(string apiKey, string applicationId)
        {
            ApiKey = apiKey;
            ApplicationId = applicationId;
        }

        internal string ApiKey { get; }

        internal string ApplicationId { get; }

        [Register("com/google/firebase/FirebaseOptions$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            string apiKey;
            string applicationId;

            public Builder SetApiKey(string apiKey)
            {
                this.apiKey = apiKey;
                return this;
            }

            public Builder SetApplicationId(string applicationId)
            {
                this.applicationId = applicationId;
                return this;
            }

            public FirebaseOptions Build()
            {
                // Builds even without an application id; Firebase's Build fails when that id is
                // missing.
                return new FirebaseOptions(apiKey, applicationId);
            }
        }
    }
}
