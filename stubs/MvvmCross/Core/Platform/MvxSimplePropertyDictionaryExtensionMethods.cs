// Stand-in for MvvmCross 5's MvxSimplePropertyDictionaryExtensionMethods (MvvmCross.Core.Platform):
// turns a parameter object into the name/value strings that navigation carries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Core.Platform
{
    public static class MvxSimplePropertyDictionaryExtensionMethods
    {
        public static IDictionary<string, string> ToSimplePropertyDictionary(this object input)
        {
            var result = new Dictionary<string, string>();
            if (input == null)
            {
                return result;
            }
            var dictionary = input as IDictionary<string, string>;
            if (dictionary != null)
            {
                return new Dictionary<string, string>(dictionary);
            }
            foreach (var property in input.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0 && IsSimple(property.PropertyType))
                {
                    var value = property.GetValue(input);
                    result[property.Name] = value == null ? null :
                        value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) :
                        System.Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            return result;
        }

        public static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(Guid) || type == typeof(DateTime);
        }
    }
}
