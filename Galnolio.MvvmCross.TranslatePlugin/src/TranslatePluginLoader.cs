/*
 * Turns a plugin configuration into a registered translation service: Configure stores the
 * settings, and EnsureLoaded, which relies on Configure having run first, builds a TranslatePlugin
 * from them and registers it as the ITranslatePlugin singleton.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform;

namespace Galnolio.MvvmCross.TranslatePlugin
{
    /// <summary>
    /// Translation plugin loader.
    /// </summary>
    public class TranslatePluginLoader : IMvxConfigurablePluginLoader
	{
        /// <summary>
        /// Gets the instance.
        /// </summary>
		public static readonly TranslatePluginLoader Instance = new TranslatePluginLoader();

        TranslatePluginConfiguration configuration;

		public TranslatePluginLoader()
		{
		}

		public void Configure(IMvxPluginConfiguration configuration)
        {
            // A configuration of any other type leaves this field null.
            this.configuration = configuration as TranslatePluginConfiguration;
        }

        public void EnsureLoaded()
        {
            TranslatePlugin translatePlugin;
            // An assembly name takes precedence, so Path is ignored when both are set; a non-null
            // DefaultLanguage selects the overload that also sets the fallback language, otherwise
            // the plugin keeps "en".
            if(configuration.DefaultNamespace != null && configuration.DefaultLanguage != null){
                translatePlugin = new TranslatePlugin(configuration.DefaultNamespace,configuration.DefaultLanguage);
            }else if(configuration.DefaultNamespace != null){
                translatePlugin = new TranslatePlugin(configuration.DefaultNamespace);
            }else if(configuration.DefaultLanguage != null){
                translatePlugin = new TranslatePlugin(configuration.Path, configuration.DefaultLanguage);
            }
            else{
                translatePlugin = new TranslatePlugin(configuration.Path);
            }
            // The constructor has already loaded the dictionary, so the registered instance can
            // translate at once.
            Mvx.RegisterSingleton<ITranslatePlugin>(translatePlugin);
        }
	}
}
