/*
 * Lets MvvmCross setup find and load the Messenger plugin on Android.
 */
using MvvmCross.Platform.Plugins;

namespace QuaneTo.Droid.Bootstrap
{
    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }
}
