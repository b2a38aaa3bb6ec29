/*
 * Lets MvvmCross setup find and load the PhoneCall plugin on Android.
 */
using MvvmCross.Platform.Plugins;

namespace QuaneTo.Droid.Bootstrap
{
    public class PhoneCallPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.PhoneCall.PluginLoader>
    {
    }
}
