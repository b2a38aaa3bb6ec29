// Stand-in for the part of Android's system that runs an app's screens (the activity manager and window
// manager): the activity back stack with its lifecycle calls, the dialogs on show and the toasts shown.
// It is what the host drives: Back, the top activity, the dialog on top. There is one UI loop, the
// caller's; work for the UI thread runs at once, one piece at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    public static partial class AndroidSystem
    {
        static readonly object ui = new object();
        static readonly List<Activity> activities = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> toasts = new List<string>();

        /// <summary>The app's package name (the manifest's package).</summary>
        public static string PackageName { get; set; } = "com.galnolio.quaneto";

        /// <summary>Where dialogs and toasts are shown to the person at the host.</summary>
        public static System.IO.TextWriter Screen { get; set; } = Console.Out;

        public static IReadOnlyList<Activity> Activities
        {
            get { lock (ui) { return activities.ToArray(); } }
        }

        public static Activity TopActivity
        {
            get { lock (ui) { return activities.LastOrDefault(); } }
        }

        public static IReadOnlyList<Dialog> Dialogs
        {
            get { lock (ui) { return dialogs.ToArray(); } }
        }

        public static Dialog TopDialog
        {
            get { lock (ui) { return dialogs.LastOrDefault(); } }
        }

        public static IReadOnlyList<string> Toasts
        {
            get { lock (ui) { return toasts.ToArray(); } }
        }

        /// <summary>Forgets every screen (a new start of the app).</summary>
        public static void Reset()
        {
            lock (ui)
            {
                activities.Clear();
                dialogs.Clear();
                toasts.Clear();
                posted.Clear();
            }
        }

        /// <summary>How deep the UI loop is in work; activities started meanwhile wait in posted.</summary>
        static int uiDepth;
        static readonly Queue<Action> posted = new Queue<Action>();

        /// <summary>
        /// Runs the work on the UI loop; an activity started by it is launched once the work is done,
        /// as Android launches it after the current message.
        /// </summary>
        public static void RunOnUiThread(Action action)
        {
            lock (ui)
            {
                uiDepth++;
                try
                {
                    action();
                }
                finally
                {
                    uiDepth--;
                }
                while (uiDepth == 0 && posted.Count > 0)
                {
                    RunOnUiThread(posted.Dequeue());
                }
            }
        }

        /// <summary>The back key: the top dialog gets it if one is shown, else the top activity.</summary>
        public static void Back()
        {
            RunOnUiThread(() =>
            {
                var dialog = TopDialog;
                if (dialog != null)
                {
                    dialog.OnBackPressed();
                    return;
                }
                TopActivity?.OnBackPressed();
            });
        }

        internal static void StartActivity(Context from, Intent intent, Tuple<Activity, int> resultTo)
        {
            var type = intent.Component?.Type;
            if (type == null)
            {
                Screen.WriteLine("[intent] {0} {1}", intent.Action, intent.DataString);
                return;
            }
            Post(() => Launch(type, intent, resultTo));
        }

        /// <summary>
        /// Runs the work on the UI loop once the work it is doing is done (at once when it is idle),
        /// as Android handles a posted message, or lays views out, after the current message.
        /// </summary>
        internal static void Post(Action action)
        {
            lock (ui)
            {
                if (uiDepth > 0)
                {
                    posted.Enqueue(action);
                    return;
                }
            }
            RunOnUiThread(action);
        }

        /// <summary>
        /// A screen of another app (a barcode scanner's) comes in front: the top activity pauses. The
        /// action handed back closes that screen; the activity then resumes once the UI loop's current
        /// work is done, as Android resumes it after the message that closed the screen.
        /// </summary>
        public static Action Cover()
        {
            Activity covered = null;
            RunOnUiThread(() => (covered = TopActivity)?.PerformPause());
            return () => Post(() =>
            {
                if (covered != null && TopActivity == covered)
                {
                    covered.PerformResume();
                }
            });
        }

        static void Launch(Type type, Intent intent, Tuple<Activity, int> resultTo)
        {
            var flags = intent.Flags;
            var launchMode = type.GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>()
                .Select(a => a.LaunchMode).FirstOrDefault();
            var singleTop = (flags & ActivityFlags.SingleTop) != 0 || launchMode == LaunchMode.SingleTop;
            if ((flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var activity in activities.AsEnumerable().Reverse().ToArray())
                {
                    Destroy(activity);
                }
            }
            else if ((flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = activities.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var above in activities.Skip(activities.IndexOf(existing) + 1).Reverse().ToArray())
                    {
                        Destroy(above);
                    }
                    if (singleTop)
                    {
                        DeliverNewIntent(existing, intent);
                        return;
                    }
                    Destroy(existing);
                }
            }
            else if (singleTop && activities.Count > 0 && activities.Last().GetType() == type)
            {
                DeliverNewIntent(activities.Last(), intent);
                return;
            }

            var previous = activities.LastOrDefault();
            previous?.PerformPause();
            var created = (Activity)Activator.CreateInstance(type, true);
            created.Attach(Application.Context, intent, resultTo);
            activities.Add(created);
            created.PerformCreate(null);
            if (!created.IsFinishing)
            {
                created.PerformStart();
                created.PerformResume();
            }
            if (previous != null && activities.Contains(previous) && activities.Last() != previous)
            {
                previous.PerformStop();
            }
        }

        static void DeliverNewIntent(Activity activity, Intent intent)
        {
            activity.PerformPause();
            activity.Intent = intent;
            activity.PerformNewIntent(intent);
            activity.PerformRestart();
        }

        internal static void Finish(Activity activity)
        {
            RunOnUiThread(() =>
            {
                if (!activities.Contains(activity))
                {
                    return;
                }
                var wasTop = activities.LastOrDefault() == activity;
                Destroy(activity);
                var top = activities.LastOrDefault();
                if (wasTop && top != null)
                {
                    var result = activity.ResultTo;
                    if (result != null && result.Item1 == top)
                    {
                        top.PerformActivityResult(result.Item2, activity.ResultCode, activity.ResultData);
                    }
                    top.PerformRestart();
                }
            });
        }

        static void Destroy(Activity activity)
        {
            foreach (var dialog in dialogs.Where(d => d.Context == activity).ToArray())
            {
                dialogs.Remove(dialog);
            }
            activity.PerformPause();
            activity.PerformStop();
            activities.Remove(activity);
            activity.PerformDestroy();
        }

        internal static void Show(Dialog dialog)
        {
            RunOnUiThread(() =>
            {
                if (!dialogs.Contains(dialog))
                {
                    dialogs.Add(dialog);
                }
                Screen.WriteLine(dialog.Describe());
            });
        }

        internal static void Dismiss(Dialog dialog)
        {
            RunOnUiThread(() => dialogs.Remove(dialog));
        }

        internal static void Toast(string text)
        {
            RunOnUiThread(() =>
            {
                toasts.Add(text);
                Screen.WriteLine("[toast] " + text);
            });
        }
    }
}
