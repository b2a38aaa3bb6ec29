// Stand-in for the plugin loaders of MvvmCross 5's plugins on Android (MvvmCross.Plugins.*.PluginLoader
// and their Droid parts), which the app's bootstrap actions load at setup: each registers the
// plugin's services. Web pages and phone calls are handed to the apps that show them (an implicit
// intent); files are kept in the app's files folder.
using Android.App;
using Android.Content;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxMessenger>())
            {
                Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            }
        }
    }
}

namespace MvvmCross.Plugins.File
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxFileStore>())
            {
                Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Application.Context.FilesDir.AbsolutePath));
            }
        }
    }
}

namespace MvvmCross.Plugins.WebBrowser
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxWebBrowserTask>())
            {
                Mvx.RegisterSingleton<IMvxWebBrowserTask>(new MvxWebBrowserTask());
            }
        }
    }

    public class MvxWebBrowserTask : IMvxWebBrowserTask
    {
        public void ShowWebPage(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}

namespace MvvmCross.Plugins.PhoneCall
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxPhoneCallTask>())
            {
                Mvx.RegisterSingleton<IMvxPhoneCallTask>(new MvxPhoneCallTask());
            }
        }
    }

    public class MvxPhoneCallTask : IMvxPhoneCallTask
    {
        /// <summary>Opens the dialer with the number filled in; the person places the call.</summary>
        public void MakePhoneCall(string name, string number)
        {
            var intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number));
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}

// The app loads these plugins too, but resolves none of their services: their loaders have nothing
// to register.
namespace MvvmCross.Plugins.Color
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Json
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Location
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
