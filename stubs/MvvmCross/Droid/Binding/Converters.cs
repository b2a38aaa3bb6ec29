// Stand-in for MvvmCross 5's value converter registry (MvvmCross.Platform.Converters): converters are
// registered by name and a binding's "Converter=Name" finds them there. The setup fills it from the
// app's assemblies: each converter class under its name without the "ValueConverter"/"Converter" suffix.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterLookup, IMvxValueConverterRegistry
    {
        readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        public IMvxValueConverter Find(string converterName)
        {
            IMvxValueConverter converter;
            return converters.TryGetValue(converterName, out converter) ? converter : null;
        }

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            converters[name] = converter;
        }

        /// <summary>Registers every converter class of the assembly that can be made without arguments.</summary>
        public void Fill(Assembly assembly)
        {
            IEnumerable<Type> types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null);
            }
            foreach (var type in types.Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
            {
                AddOrOverwrite(NameOf(type), (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }

        static string NameOf(Type type)
        {
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
            {
                if (type.Name.EndsWith(suffix) && type.Name.Length > suffix.Length)
                {
                    return type.Name.Substring(0, type.Name.Length - suffix.Length);
                }
            }
            return type.Name;
        }
    }
}
