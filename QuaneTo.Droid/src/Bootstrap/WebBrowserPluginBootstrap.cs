/*
 * Lets MvvmCross setup find and load the WebBrowser plugin on Android.
 */
using MvvmCross.Platform.Plugins;

namespace QuaneTo.Droid.Bootstrap
{
    public class WebBrowserPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.WebBrowser.PluginLoader>
    {
    }
}
