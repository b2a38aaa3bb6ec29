// Stand-in for the part of Android's LayoutInflater that makes each view of a layout as the class its
// element names: when a layout is inflated, its elements' ids and classes are read from the app's layout
// file (Resources/layout/<name>.xml beside the app), so a view looked up later by id alone
// (FindViewById(id), then cast) is made as the class the layout declares.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Views
{
    public partial class LayoutInflater
    {
        partial void CreateLayoutView(Context context, int resource, ref View view)
        {
            LayoutViewTypes.Read(resource);
        }
    }

    static class LayoutViewTypes
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly ConcurrentDictionary<int, Type> declared = new ConcurrentDictionary<int, Type>();
        static readonly ConcurrentDictionary<int, bool> read = new ConcurrentDictionary<int, bool>();

        /// <summary>The class the layouts read so far declare for the view with that id (null: none).</summary>
        internal static Type Of(int id)
        {
            return declared.TryGetValue(id, out var type) ? type : null;
        }

        internal static void Read(int layout)
        {
            if (!read.TryAdd(layout, true))
            {
                return;
            }
            var name = ResourceName("Layout", layout);
            var file = name == null ? null : Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
            if (file == null || !File.Exists(file))
            {
                return;
            }
            foreach (var element in XDocument.Load(file).Descendants())
            {
                var id = (string)element.Attribute(android + "id");
                var type = ViewType(element.Name.LocalName);
                var value = id == null || type == null ? null : ResourceValue("Id", id.Substring(id.IndexOf('/') + 1));
                if (value.HasValue)
                {
                    declared[value.Value] = type;
                }
            }
        }

        /// <summary>A layout tag names a framework widget by its simple name, any other view by its full name.</summary>
        static Type ViewType(string tag)
        {
            var views = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
            return tag.Contains('.')
                ? views.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                : views.FirstOrDefault(t => t.Name == tag && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit"));
        }

        static string ResourceName(string kind, int value)
        {
            return ResourceFields(kind).FirstOrDefault(f => f.GetValue(null) is int v && v == value)?.Name;
        }

        static int? ResourceValue(string kind, string name)
        {
            return ResourceFields(kind).FirstOrDefault(f => f.Name == name)?.GetValue(null) as int?;
        }

        /// <summary>The app's generated Resource class (not a library's) holds every id and layout.</summary>
        static FieldInfo[] ResourceFields(string kind)
        {
            var app = Application.Context?.GetType().Assembly;
            var resource = app?.GetTypes().FirstOrDefault(t => t.Name == kind && t.DeclaringType?.Name == "Resource");
            return resource?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? new FieldInfo[0];
        }

        static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
