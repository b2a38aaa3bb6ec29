// Stand-in for Xamarin.Essentials' Android platform hooks (Platform.Init, MainThread) and device
// information (DeviceInfo.DeviceType): the app that Essentials works for, work for the UI thread run
// through the stand-in device's one UI loop (Android.App.AndroidSystem), and the kind of device, which
// is not a physical phone here.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>The app Essentials works for.</summary>
        internal static Application App { get; private set; }

        public static void Init(Application application)
        {
            App = application;
        }

        /// <summary>Where Essentials keeps its files (photos the camera took).</summary>
        internal static string CacheDirectory
        {
            get
            {
                var path = Path.Combine((App ?? Application.Context).CacheDir.Path, "essentials");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class MainThread
    {
        public static async Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            Task task = null;
            AndroidSystem.RunOnUiThread(() => task = funcTask());
            await task;
        }
    }

    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual,
    }

    public static class DeviceInfo
    {
        /// <summary>The stand-in device is no physical phone.</summary>
        public static DeviceType DeviceType => DeviceType.Virtual;
    }
}
