// Stand-in for Mono.Android's Android.OS: the device build details, the main looper and handlers. The
// stand-in has one UI loop, the caller's: posted work runs on the UI gate at once, delayed work after
// its delay on a timer thread (also through the UI gate).
using System;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    /// <summary>The stand-in device: a plain phone on Android 10.</summary>
    [Register("android/os/Build", DoNotGenerateAcw = true)]
    public partial class Build : Java.Lang.Object
    {
        public static string Model => "Stand-in";
        public static string Manufacturer => "Stand-in";
        public static string Brand => "stand-in";
        public static string Device => "stand-in";
        public static string Product => "stand-in";
        public static string Tags => "release-keys";

        public partial class VERSION
        {
            public static string Release => "10";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    [Register("android/os/Looper", DoNotGenerateAcw = true)]
    public sealed partial class Looper : Java.Lang.Object
    {
        static readonly Looper main = new Looper();

        public static Looper MainLooper => main;

        /// <summary>
        /// Every thread gets the main looper here, while Android returns null on a thread that has
        /// no looper prepared.
        /// </summary>
        public static Looper MyLooper() => main;

        public static void Prepare()
        {
        }
    }

    [Register("android/os/Handler", DoNotGenerateAcw = true)]
    public partial class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        protected Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Post(Action action)
        {
            AndroidSystem.RunOnUiThread(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable r)
        {
            return Post(r.Run);
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                return Post(action);
            }
            System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delayMillis))
                .ContinueWith(_ =>
                {
                    lock (removed)
                    {
                        if (removed.Remove(action))
                        {
                            return;
                        }
                    }
                    AndroidSystem.RunOnUiThread(action);
                });
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis)
        {
            return PostDelayed(r.Run, delayMillis);
        }

        readonly System.Collections.Generic.List<Action> removed = new System.Collections.Generic.List<Action>();

        /// <summary>
        /// Nothing is dropped here, while Android removes pending callbacks and messages whose
        /// token matches, or all of them for a null token.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
        }

        /// <summary>Drops the action's pending runs (a delayed run checks this before it runs).</summary>
        public void RemoveCallbacks(Action action)
        {
            // A mark skips the next delayed run of the action that comes due, even one posted
            // after this call. Android drops only runs already queued.
            lock (removed)
            {
                removed.Add(action);
            }
        }
    }

    [Register("android/os/Parcelable", "", "Android.OS.IParcelableInvoker")]
    public partial interface IParcelable : IJavaObject
    {
    }

    [Register("android/os/IBinder", "", "Android.OS.IBinderInvoker")]
    public partial interface IBinder : IJavaObject
    {
    }
}
