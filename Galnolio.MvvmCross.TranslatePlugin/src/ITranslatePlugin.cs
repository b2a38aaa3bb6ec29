using MvvmCross.Localization;

namespace Galnolio.MvvmCross.TranslatePlugin
{
    /// <summary>
    /// Translate plugin.
    /// </summary>
    public interface ITranslatePlugin : IMvxLanguageBinder
    {
        /// <summary>
        /// Changes the language.
        /// </summary>
        /// <param name="language">language.</param>
        void ChangeLanguage(string language);

        /// <summary>
        /// Gets the current language.
        /// </summary>
        /// <value>The current language.</value>
        string CurrentLanguage { get; }
    }
}
