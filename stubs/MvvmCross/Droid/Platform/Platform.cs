// Stand-in for MvvmCross 5's Android platform services (MvvmCross.Platform.Droid and its Platform
// namespace): the app's globals, the activity lifetime monitor that knows the top activity, and the
// main-thread dispatcher that runs work on Android's UI thread.
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using MvvmCross.Platform.Core;

namespace MvvmCross.Platform.Droid
{
    public interface IMvxAndroidGlobals
    {
        string ExecutableNamespace { get; }

        Assembly ExecutableAssembly { get; }

        Context ApplicationContext { get; }
    }
}

namespace MvvmCross.Platform.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public interface IMvxAndroidActivityLifetimeListener
    {
        void OnCreate(Activity activity);

        void OnStart(Activity activity);

        void OnRestart(Activity activity);

        void OnResume(Activity activity);

        void OnPause(Activity activity);

        void OnStop(Activity activity);

        void OnDestroy(Activity activity);

        void OnViewNewIntent(Activity activity);
    }

    /// <summary>Follows the activities' lifecycle: the one created or resumed last is on top.</summary>
    public class MvxAndroidLifetimeMonitor : IMvxAndroidActivityLifetimeListener, IMvxAndroidCurrentTopActivity
    {
        public Activity Activity { get; private set; }

        public virtual void OnCreate(Activity activity)
        {
            Activity = activity;
        }

        public virtual void OnStart(Activity activity)
        {
        }

        public virtual void OnRestart(Activity activity)
        {
        }

        public virtual void OnResume(Activity activity)
        {
            Activity = activity;
        }

        public virtual void OnPause(Activity activity)
        {
        }

        public virtual void OnStop(Activity activity)
        {
        }

        public virtual void OnDestroy(Activity activity)
        {
            if (Activity == activity)
            {
                Activity = null;
            }
        }

        public virtual void OnViewNewIntent(Activity activity)
        {
            Activity = activity;
        }
    }
}

namespace MvvmCross.Platform.Droid.Views
{
    /// <summary>Runs work on Android's UI thread (the main looper); a masked exception is logged.</summary>
    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        readonly Handler handler = new Handler(Looper.MainLooper);

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            handler.Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e) when (maskExceptions)
                {
                    Log.Error("MvxBind", "Exception masked " + e);
                }
            });
            return true;
        }
    }
}
