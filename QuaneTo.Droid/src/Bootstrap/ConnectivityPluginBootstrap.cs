/*
 * Lets MvvmCross setup find and load the Connectivity plugin on Android.
 */
using MvvmCross.Platform.Plugins;

namespace QuaneTo.Droid.Bootstrap
{
    public class ConnectivityPluginBootstrap : MvxPluginBootstrapAction<Cheesebaron.MvxPlugins.Connectivity.PluginLoader>
    {
    }
}
