// Stand-in for MvvmCross 5's plugin contracts (MvvmCross.Platform.Plugins).
namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginConfiguration
    {
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxConfigurablePluginLoader : IMvxPluginLoader
    {
        void Configure(IMvxPluginConfiguration configuration);
    }
}
