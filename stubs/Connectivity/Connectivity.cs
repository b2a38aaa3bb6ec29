// Stand-in for Cheesebaron.MvxPlugins.Connectivity: the IConnectivity contract, an implementation that
// asks this machine's network interfaces whether a network is up, and the plugin loader that
// registers it in the MvvmCross IoC.
using System.Linq;
using System.Net.NetworkInformation;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Cheesebaron.MvxPlugins.Connectivity
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }

    public class Connectivity : IConnectivity
    {
        /// <summary>True when a network interface other than loopback is up.</summary>
        public bool IsConnected
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable() && NetworkInterface.GetAllNetworkInterfaces()
                    .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            }
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IConnectivity>())
            {
                Mvx.RegisterSingleton<IConnectivity>(new Connectivity());
            }
        }
    }
}
