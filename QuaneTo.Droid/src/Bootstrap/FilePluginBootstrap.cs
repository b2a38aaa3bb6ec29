/*
 * Lets MvvmCross setup find and load the File plugin on Android.
 */
using MvvmCross.Platform.Plugins;
namespace QuaneTo.Droid.Bootstrap
{
    public class FilePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.File.PluginLoader>
    {
    }
}
