// Stand-in for Mono.Android's Android.Content.Context and its wrappers: resources, package details, the
// content resolver, and starting activities through the stand-in's activity stack (AndroidSystem).
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    [Register("android/content/Context", DoNotGenerateAcw = true)]
    public abstract partial class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";
        public const string VibratorService = "vibrator";
        public const string NotificationService = "notification";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Context;

        public virtual Resources Resources => Resources.System;

        public virtual string PackageName => AndroidSystem.PackageName;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual void StartActivity(Intent intent)
        {
            AndroidSystem.StartActivity(this, intent, null);
        }

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        /// <summary>
        /// Only these five names give an object. Any other name gives null here, including names
        /// Android serves, such as connectivity or alarms.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                case InputMethodService:
                    return Android.Views.InputMethods.InputMethodManager.Instance;
                case VibratorService:
                    return Android.OS.Vibrator.Instance;
                case NotificationService:
                    return Android.App.NotificationManager.Instance;
                case WindowService:
                    return Android.Views.WindowManager.Instance;
                default:
                    return null;
            }
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }
    }

    [Register("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        /// <summary>
        /// The base context is only stored, so calls on the wrapper use Context's own members,
        /// where Android's ContextWrapper passes each call on to its base context.
        /// </summary>
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context BaseContext { get; protected set; }
    }

    [Register("android/content/ContentResolver", DoNotGenerateAcw = true)]
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }
}
