using MvvmCross.Platform.Plugins;
using System.Reflection;

namespace Galnolio.MvvmCross.TranslatePlugin
{
    /// <summary>
    /// Translate plugin configuration.
    /// </summary>
    public class TranslatePluginConfiguration : IMvxPluginConfiguration
    {
        /// <summary>
        /// Gets or sets the default namespace.
        /// </summary>
        /// <value>The default namespace.</value>
		public AssemblyName DefaultNamespace { get;set;}
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path { get; set; }
        /// <summary>
        /// Gets or sets the default language.
        /// </summary>
        /// <value>The default language.</value>
        public string DefaultLanguage { get; set; }
	}

}
