// Stand-in for Mono.Android's Android.Content.PM: the package manager of the stand-in device, which
// knows the app's own package (its version comes from the app's assembly) and the manifest enums.
using System;
using System.Reflection;
using Android.Runtime;

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        Locked = 14,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
    }

    [Register("android/content/pm/PackageInfo", DoNotGenerateAcw = true)]
    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode => VersionCode;
    }

    [Register("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
    public partial class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// The app's package: its version name is the version of the assembly that holds the app's
        /// Application class, the version code that version's build number.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The flags are ignored, so no activity or metadata details are added, as Android
            // would add for Activities and MetaData.
            if (packageName != App.AndroidSystem.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            var assembly = App.Application.Context?.GetType().Assembly ?? Assembly.GetEntryAssembly();
            var version = assembly?.GetName().Version ?? new Version(1, 0);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = version.ToString(3),
                VersionCode = Math.Max(version.Build, 0),
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return GetPackageInfo(packageName, (PackageInfoFlags)flags);
        }

        /// <summary>
        /// Does nothing, so the component's enabled state never changes, where Android enables or
        /// disables it as newState asks.
        /// </summary>
        public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
        }

        [Register("android/content/pm/PackageManager$NameNotFoundException", DoNotGenerateAcw = true)]
        public partial class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public enum ComponentEnabledState
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2,
    }

    [Flags]
    public enum ComponentEnableOption
    {
        DontKillApp = 1,
    }
}
