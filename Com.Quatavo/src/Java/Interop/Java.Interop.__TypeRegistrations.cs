/*
 * Supplies package registrations and Java-to-managed type lookups for the runtime's type manager.
 */
using System;

namespace Java.Interop
{
    partial class __TypeRegistrations
    {
        public static void RegisterPackages()
        {
            TypeManager.RegisterPackages(new string[0], new Converter<string, Type>[0]);
        }

        static Type Lookup(string[] mappings, string javaType)
        {
            string managedType = TypeManager.LookupTypeMapping(mappings, javaType);
            // An unmapped Java type name returns null instead of calling Type.GetType.
            if (managedType == null)
                return null;
            return Type.GetType(managedType);
        }
    }
}
