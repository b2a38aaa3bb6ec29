// Stand-in for Mono.Android's Android.App.Activity: a screen with no rendering. The stand-in's activity
// stack (AndroidSystem) creates it for an intent and calls its lifecycle (OnCreate, OnStart, OnResume,
// OnPause, OnStop, OnRestart, OnDestroy, OnNewIntent, OnActivityResult) as Android would.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [Register("android/view/ContextThemeWrapper", DoNotGenerateAcw = true)]
    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
            ThemeResId = themeResId;
        }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ThemeResId { get; private set; }

        /// <summary>
        /// This stub only records the id and applies no theme.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }
    }

    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public partial class Activity : ContextThemeWrapper
    {
        Window window;
        FragmentManager fragmentManager;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }
        public Application Application => Application.Context as Application;
        public override Context ApplicationContext => Application.Context ?? this;
        public Window Window => window ?? (window = new Window(this));
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public string Title { get; set; }
        /// <summary>
        /// This stub always gives null, where Android gives the focused view.
        /// </summary>
        public View CurrentFocus => null;
        public IWindowManager WindowManager => Android.Views.WindowManager.Instance;
        public ComponentName CallingActivity => ResultTo?.Item1?.Intent?.Component;

        internal bool IsStarted { get; private set; }
        internal bool IsResumed { get; private set; }
        internal Tuple<Activity, int> ResultTo { get; private set; }
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }

        internal void Attach(Context baseContext, Intent intent, Tuple<Activity, int> resultTo)
        {
            BaseContext = baseContext;
            Intent = intent;
            ResultTo = resultTo;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        /// <summary>
        /// This stub returns false, so no menu is shown, where Android's default returns true.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return false; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            AndroidSystem.Finish(this);
        }

        /// <summary>
        /// This stub finishes every activity on AndroidSystem's stack. Android finishes only this
        /// activity and those below it in the same task with the same affinity.
        /// </summary>
        public void FinishAffinity()
        {
            foreach (var activity in AndroidSystem.Activities)
            {
                activity.Finish();
            }
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(layoutResID);
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Window.FindViewById<T>(id);
        }

        public View FindViewById(int id)
        {
            return FindViewById<View>(id);
        }

        public void RunOnUiThread(Action action)
        {
            AndroidSystem.RunOnUiThread(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action)
        {
            AndroidSystem.RunOnUiThread(action.Run);
        }

        public override void StartActivity(Intent intent)
        {
            AndroidSystem.StartActivity(this, intent, null);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidSystem.StartActivity(this, intent, Tuple.Create(this, requestCode));
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>
        /// This stub shows no prompt and reports the result through RunOnUiThread, with every grant
        /// entry left at Permission's default value. Android asks the user and answers later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var granted = new Permission[permissions.Length];
            RunOnUiThread(() => OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnPostCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            if (!IsStarted && !IsDestroyed)
            {
                IsStarted = true;
                OnStart();
                DispatchFragments();
            }
        }

        internal void PerformResume()
        {
            if (IsStarted && !IsResumed && !IsFinishing)
            {
                IsResumed = true;
                OnResume();
                OnPostResume();
                DispatchFragments();
            }
        }

        internal void PerformPause()
        {
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
                DispatchFragments();
            }
        }

        internal void PerformStop()
        {
            if (IsStarted)
            {
                IsStarted = false;
                OnStop();
                DispatchFragments();
            }
        }

        internal void PerformRestart()
        {
            if (!IsStarted)
            {
                OnRestart();
                PerformStart();
            }
            PerformResume();
        }

        internal void PerformDestroy()
        {
            if (!IsDestroyed)
            {
                IsDestroyed = true;
                IsFinishing = true;
                DispatchFragments();
                OnDestroy();
            }
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}
