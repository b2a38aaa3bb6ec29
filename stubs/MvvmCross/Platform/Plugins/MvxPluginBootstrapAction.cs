// Stand-in for MvvmCross 5's plugin bootstrap (MvvmCross.Platform.Plugins.MvxPluginBootstrapAction): run
// at setup, it makes sure its plugin is loaded (the loader's shared Instance, as MvvmCross's plugin
// loaders expose it, else a new loader).
using System.Reflection;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    public class MvxPluginBootstrapAction<TPluginLoader> : IMvxBootstrapAction where TPluginLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            Load();
        }

        protected virtual void Load()
        {
            var instance = typeof(TPluginLoader).GetField("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? typeof(TPluginLoader).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? System.Activator.CreateInstance(typeof(TPluginLoader));
            ((IMvxPluginLoader)instance).EnsureLoaded();
        }
    }
}
