using System;
using MvvmCross.Localization;
using MvvmCross.Plugins.File;
using MvvmCross.Platform;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Reflection;

namespace Galnolio.MvvmCross.TranslatePlugin
{
    /// <summary>
    /// Translation plugin.
    /// </summary>
    public class TranslatePlugin : ITranslatePlugin
    {
        /// <summary>
        /// Gets the current language.
        /// </summary>
        /// <value>The current language.</value>
        public string CurrentLanguage
        {
            get
            {
                // This reflects the last requested language, not necessarily the one whose table
                // was loaded.
                return currentLanguage;
            }
        }
        string defaultLanguage = "en";
        string currentLanguage = "en";
        string path;
        AssemblyName assemblyName;
        Dictionary<string, string> dictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="Galnolio.MvvmCross.TranslatePlugin.TranslatePlugin"/> class.
        /// </summary>
        /// <param name="assemblyName"></param>
        public TranslatePlugin(AssemblyName assemblyName)
        {
            this.assemblyName = assemblyName;
            Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Galnolio.MvvmCross.TranslatePlugin.TranslatePlugin"/> class.
        /// </summary>
        /// <param name="path"></param>
        public TranslatePlugin(string path)
        {
            this.path = path;
            Initialize(path);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Galnolio.MvvmCross.TranslatePlugin.TranslatePlugin"/> class.
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="defaultLanguage"></param>
        public TranslatePlugin(AssemblyName assemblyName, string defaultLanguage)
        {
            this.defaultLanguage = defaultLanguage;
            currentLanguage = defaultLanguage;
            this.assemblyName = assemblyName;
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Galnolio.MvvmCross.TranslatePlugin.TranslatePlugin"/> class.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="defaultLanguage"></param>
        public TranslatePlugin(string path, string defaultLanguage)
        {
            this.defaultLanguage = defaultLanguage;
            currentLanguage = defaultLanguage;
            this.path = path;
            Initialize(path);
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="key">Key.</param>
        public string GetText(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="key">Key.</param>
        /// <param name="args">Arguments.</param>
        public string GetText(string key, params object[] args)
        {
            if (dictionary.ContainsKey(key))
            {
                // The stored text is used as a composite format string. A placeholder index beyond
                // the number of supplied arguments throws FormatException.
                return string.Format(dictionary[key], args);
            }
            // A missing key returns the key itself here, while the overload without arguments
            // returns an empty string.
            return key;
        }

        /// <summary>
        /// Changes the language.
        /// </summary>
        /// <param name="language">Language.</param>
        public void ChangeLanguage(string language)
        {
            // The language is stored before loading, so CurrentLanguage reports the new value even
            // when no table for it exists.
            currentLanguage = language;
            // The source is chosen by which constructor set the assembly name. The path
            // constructors leave it null.
            if (assemblyName != null)
            {
                Initialize();
            }
            else
            {
                Initialize(path);
            }
        }

        void Initialize()
        {
            //The first attempt will search if there is any file in the specified language
            var assembly = Assembly.Load(assemblyName);
            // Resource names take the form "<assembly name>.Translate.string-<language>.json". For
            // assembly "App.Core" and language "fr" this gives
            // "App.Core.Translate.string-fr.json".
            var specificPath = string.Format("{0}.Translate.string-{1}.json", assemblyName.Name, currentLanguage);
            var defaultPath = string.Format("{0}.Translate.string-{1}.json", assemblyName.Name, defaultLanguage);
            if (ReadFromAssemblyStream(specificPath, assembly))
            {
                return;
            }
            // Skip the second lookup when the current and default languages are the same, because
            // that resource was just tried.
            if (specificPath != defaultPath)
            {
                if (ReadFromAssemblyStream(defaultPath, assembly))
                {
                    return;
                }
            }
            // If neither resource exists, an empty table is installed. GetText(key) then returns
            // empty strings, and the formatting overload returns the keys.
            dictionary = new Dictionary<string, string>();
        }

        bool ReadFromAssemblyStream(string name, Assembly assembly)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string value = reader.ReadToEnd();
                        // Replaces the whole table. Keys not in this file are no longer available.
                        dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                        return true;
                    }
                }
            }
            return false;
        }

        void Initialize(string path)
        {
            var relativePath = GetRelativePath(currentLanguage);
            IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
            // This assigns to the parameter and leaves the field unchanged. As a result,
            // ChangeLanguage combines from the original folder each time.
            path = Path.Combine(path, relativePath);
            String json;
            // The folder source falls back to the default language. If neither file exists, an
            // empty table is installed.
            if (fileStore.Exists(path) && fileStore.TryReadTextFile(path, out json))
            {
                dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                return;
            }
            var defaultFilePath = Path.Combine(this.path, GetRelativePath(defaultLanguage));
            if (defaultFilePath != path && fileStore.Exists(defaultFilePath) && fileStore.TryReadTextFile(defaultFilePath, out json))
            {
                dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                return;
            }
            dictionary = new Dictionary<string, string>();
        }

        string GetRelativePath(string language)
        {
            return Path.Combine("Translate", string.Format("string-{0}.json", language));
        }
    }
}
