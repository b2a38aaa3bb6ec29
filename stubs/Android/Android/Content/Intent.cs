// Stand-in for Mono.Android's Android.Content.Intent: the component to start, flags, action, data and
// extras, kept in memory.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        PreviousIsTop = 0x01000000,
        ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000,
        ResetTaskIfNeeded = 0x00200000,
        LaunchedFromHistory = 0x00100000,
        ClearWhenTaskReset = 0x00080000,
        NewDocument = 0x00080000,
        NoUserAction = 0x00040000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        TaskOnHome = 0x00004000,
        GrantReadUriPermission = 0x00000001,
        GrantWriteUriPermission = 0x00000002,
    }

    [Register("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, string cls)
        {
            PackageName = pkg?.PackageName;
            ClassName = cls;
        }

        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context pkg, Type cls) : this(pkg, cls.FullName)
        {
            Type = cls;
        }

        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
    }

    [Register("android/content/Intent", DoNotGenerateAcw = true)]
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";

        readonly Bundle extras = new Bundle();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        /// <summary>
        /// Copies the action, data, component, flags and extras but not Type, where Android's copy
        /// constructor also copies the MIME type.
        /// </summary>
        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Component = o.Component;
            Flags = o.Flags;
            extras.PutAll(o.extras);
        }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>
        /// Gives the intent's own bundle and never null, where Android's getExtras gives null if no
        /// extra was put and otherwise a copy.
        /// </summary>
        public Bundle Extras => extras;

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Leaves Type as it was, where Android's setData also clears any type set before.
        /// </summary>
        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public string Type { get; set; }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        public Intent PutExtra(string name, string value) { extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { extras.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { extras.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { extras.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { extras.PutParcelable(name, value); return this; }
        public Intent PutExtras(Bundle value) { extras.PutAll(value); return this; }

        public string GetStringExtra(string name) => extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.GetBoolean(name, defaultValue);
        public Bundle GetBundleExtra(string name) => extras.GetBundle(name);
        public bool HasExtra(string name) => extras.ContainsKey(name);
    }
}
