/*
 * Lets MvvmCross setup find and load the Json plugin on Android.
 */
using MvvmCross.Platform.Plugins;
namespace QuaneTo.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Json.PluginLoader>
    {
    }
}
