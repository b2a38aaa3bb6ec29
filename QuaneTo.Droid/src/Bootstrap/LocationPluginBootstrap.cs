/*
 * Lets MvvmCross setup find and load the Location plugin on Android.
 */
using MvvmCross.Platform.Plugins;
namespace QuaneTo.Droid.Bootstrap
{
    public class LocationPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Location.PluginLoader>
    {
    }
}
