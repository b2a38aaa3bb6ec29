/*
 * Checks the translation plugin against JSON tables in a temporary file store: English has Hello
 * and a formatted Count, and Polish has only Hello. The loader test covers switching language,
 * missing keys and falling back to the default language when a table file is absent. The embedded
 * test builds the plugin from this assembly's name.
 */
using System;
using System.IO;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;
using Xunit;

namespace Galnolio.Tests
{
    [Collection("Mvx")]
    public class TranslatePluginTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "translate-" + Guid.NewGuid());

        public TranslatePluginTests()
        {
            Mvx.Reset();
            Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(folder));
            // The Translate subfolder holds one table per language, named string- followed by the
            // language code and .json.
            Directory.CreateDirectory(Path.Combine(folder, "Translate"));
            File.WriteAllText(Path.Combine(folder, "Translate", "string-en.json"),
                "{ \"Hello\": \"Hello\", \"Count\": \"{0} of {1}\" }");
            File.WriteAllText(Path.Combine(folder, "Translate", "string-pl.json"), "{ \"Hello\": \"Cześć\" }");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoaderRegistersPluginThatReadsTheTableOfTheCurrentLanguage()
        {
            var loader = new TranslatePluginLoader();
            loader.Configure(new TranslatePluginConfiguration { Path = string.Empty, DefaultLanguage = "en" });
            loader.EnsureLoaded();
            var plugin = Mvx.Resolve<ITranslatePlugin>();

            Assert.Equal("Hello", plugin.GetText("Hello"));
            // The table entry {0} of {1} with the arguments 2 and 5 gives 2 of 5.
            Assert.Equal("2 of 5", plugin.GetText("Count", 2, 5));

            plugin.ChangeLanguage("pl");
            Assert.Equal("pl", plugin.CurrentLanguage);
            Assert.Equal("Cześć", plugin.GetText("Hello"));
            // Keys missing from the loaded table: empty text, or the key itself when formatting.
            Assert.Equal(string.Empty, plugin.GetText("Count"));
            Assert.Equal("Count", plugin.GetText("Count", 1, 2));

            // The folder source falls back to the default language when the file is missing.
            plugin.ChangeLanguage("de");
            Assert.Equal("Hello", plugin.GetText("Hello"));
        }

        [Fact]
        public void EmbeddedTableFallsBackToTheDefaultLanguage()
        {
            // No file store table is used here. The plugin is built from this test assembly's name
            // with English as the default, and after switching to French it reports fr but still
            // returns the English embedded text.
            var plugin = new TranslatePlugin(typeof(TranslatePluginTests).Assembly.GetName(), "en");

            plugin.ChangeLanguage("fr");

            Assert.Equal("fr", plugin.CurrentLanguage);
            Assert.Equal("Embedded hello", plugin.GetText("Hello"));
        }
    }
}
