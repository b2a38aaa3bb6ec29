// Stand-in for Mono.Android's type map (Java.Interop.TypeManager): each binding assembly registers its
// Java packages with a lookup that maps a Java class name to its managed type.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    /// <summary>The Java-to-managed type map that each binding assembly registers its packages in.</summary>
    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
            {
                for (int i = 0; i < packages.Length; i++)
                {
                    TypeManager.packages[packages[i]] = lookups[i];
                }
            }
        }

        /// <summary>Finds the managed type registered for a Java class name such as "a/b/C".</summary>
        public static Type GetJavaToManagedType(string javaType)
        {
            var slash = javaType.LastIndexOf('/');
            var package = slash < 0 ? string.Empty : javaType.Substring(0, slash);
            Converter<string, Type> lookup;
            lock (packages)
            {
                packages.TryGetValue(package, out lookup);
            }
            return lookup?.Invoke(javaType);
        }

        /// <summary>Each mapping reads "java/Type:Managed.Type"; gives the managed name for javaType.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
            {
                var colon = mapping.IndexOf(':');
                if (colon > 0 && string.CompareOrdinal(mapping, 0, javaType, 0, colon) == 0 && javaType.Length == colon)
                {
                    return mapping.Substring(colon + 1);
                }
            }
            return null;
        }
    }
}
