/*
 * Lets MvvmCross setup find and load the Color plugin on Android.
 */
using MvvmCross.Platform.Plugins;
namespace QuaneTo.Droid.Bootstrap
{
    public class ColorPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Color.PluginLoader>
    {
    }
}
