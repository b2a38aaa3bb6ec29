// Stand-in for Mono.Android's Android.Views.LayoutInflater. A layout resource id is looked up by name in
// the app's Resource.Layout class and its XML file read from Resources/layout beside the program: each
// element becomes a view of its type (short names are Android widgets, dotted names .NET types matched
// without regard to case), with its android:id, text and visibility set, and layout params of its
// parent's kind (sized by layout_width/layout_height). A type that can't be made becomes the nearest
// plainer kind. Unlike Android, every element goes through OnCreateView(parent, name, attrs), so a
// subclass can handle each view made. A layout with no file becomes an empty frame whose views are
// made when code looks them up by id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    [Register("android/view/LayoutInflater", DoNotGenerateAcw = true)]
    public partial class LayoutInflater : Java.Lang.Object
    {
        internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        protected LayoutInflater(LayoutInflater original, Context newContext) : this(newContext)
        {
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public virtual LayoutInflater CloneInContext(Context newContext)
        {
            return new LayoutInflater(this, newContext);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = LayoutFile(resource);
            View view;
            if (file != null)
            {
                var element = XDocument.Load(file).Root;
                view = CreateViewFromElement(root, element);
                if (root != null)
                {
                    view.LayoutParameters = LayoutParamsOf(root, element);
                }
                InflateChildren(view, element);
            }
            else
            {
                view = new FrameLayout(Context);
            }
            view.LayoutResource = resource;
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        /// <summary>Makes the view an element names and sets its plain attributes.</summary>
        protected virtual View OnCreateView(View parent, string name, IAttributeSet attrs)
        {
            var type = ViewType(name);
            View view = null;
            if (type != null)
            {
                view = Construct(type, attrs);
            }
            if (view == null)
            {
                view = ((XmlAttributeSet)attrs).Element.HasElements ? new FrameLayout(Context) : new View(Context);
            }
            view.Inflated = true;
            ApplyAttributes(view, attrs);
            return view;
        }

        View CreateViewFromElement(View parent, XElement element)
        {
            return OnCreateView(parent, element.Name.LocalName, new XmlAttributeSet(element));
        }

        void InflateChildren(View view, XElement element)
        {
            var group = view as ViewGroup;
            if (group == null)
            {
                return;
            }
            foreach (var childElement in element.Elements())
            {
                if (childElement.Name.LocalName == "requestFocus")
                {
                    continue;
                }
                var child = CreateViewFromElement(view, childElement);
                child.LayoutParameters = LayoutParamsOf(group, childElement);
                InflateChildren(child, childElement);
                group.AddView(child);
            }
        }

        /// <summary>
        /// The layout params a child of the parent gets, of the parent's kind, as Android's
        /// generateLayoutParams makes them (the kinds the app uses: a relative layout's, else plain).
        /// </summary>
        static ViewGroup.LayoutParams LayoutParamsOf(ViewGroup parent, XElement element)
        {
            var width = Size((string)element.Attribute(XName.Get("layout_width", AndroidNamespace)));
            var height = Size((string)element.Attribute(XName.Get("layout_height", AndroidNamespace)));
            return parent is RelativeLayout ? new RelativeLayout.LayoutParams(width, height) : new ViewGroup.LayoutParams(width, height);
        }

        /// <summary>A layout size: match_parent, wrap_content or a number of dp.</summary>
        static int Size(string value)
        {
            switch (value)
            {
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
            }
            int size;
            int.TryParse(new string((value ?? "").TakeWhile(char.IsDigit).ToArray()), out size);
            return size;
        }

        View Construct(Type type, IAttributeSet attrs)
        {
            for (var kind = type; kind != null && typeof(View).IsAssignableFrom(kind); kind = kind.BaseType)
            {
                try
                {
                    var withAttributes = kind.IsAbstract ? null : kind.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                    if (withAttributes != null)
                    {
                        return (View)withAttributes.Invoke(new object[] { Context, attrs });
                    }
                    return ViewFactory.Create(kind, Context);
                }
                catch (Exception e)
                {
                    Log.Warn("LayoutInflater", "Could not make " + kind.FullName + " (" + (e.InnerException ?? e).Message + "), making a plainer view");
                }
            }
            return null;
        }

        void ApplyAttributes(View view, IAttributeSet attrs)
        {
            var id = attrs.GetAttributeValue(AndroidNamespace, "id");
            if (id != null)
            {
                view.Id = ResourceId(id);
            }
            switch (attrs.GetAttributeValue(AndroidNamespace, "visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            var clickable = attrs.GetAttributeValue(AndroidNamespace, "clickable");
            if (clickable != null)
            {
                view.Clickable = clickable == "true";
            }
            var text = attrs.GetAttributeValue(AndroidNamespace, "text");
            if (text != null && !text.StartsWith("@") && view is TextView textView)
            {
                textView.Text = text;
            }
        }

        /// <summary>The id an "@+id/name" (the app's Resource.Id) or "@android:id/name" names.</summary>
        internal int ResourceId(string reference)
        {
            var slash = reference.IndexOf('/');
            var name = reference.Substring(slash + 1);
            var kind = reference.Substring(reference.StartsWith("@+") ? 2 : 1, slash - (reference.StartsWith("@+") ? 2 : 1));
            var table = kind.StartsWith("android:") ? typeof(Android.Resource) : AppResource(Context);
            var nested = table?.GetNestedType(kind.StartsWith("android:") ? kind.Substring(8).Capitalize() : kind.Capitalize());
            var field = nested?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field != null ? (int)field.GetValue(null) : View.NoId;
        }

        /// <summary>The layout file of the resource id: its name in the app's Resource.Layout + ".xml".</summary>
        string LayoutFile(int resource)
        {
            var layouts = AppResource(Context)?.GetNestedType("Layout");
            var field = layouts?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resource);
            if (field == null)
            {
                return null;
            }
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", field.Name + ".xml");
            return File.Exists(path) ? path : null;
        }

        /// <summary>The app's Resource class: in the assembly of the context (an activity) or of the application.</summary>
        static Type AppResource(Context context)
        {
            var contexts = new[] { context, (context as ContextWrapper)?.BaseContext, Android.App.Application.Context };
            foreach (var assembly in contexts.Where(c => c != null).Select(c => c.GetType().Assembly).Distinct())
            {
                if (assembly == typeof(LayoutInflater).Assembly)
                {
                    continue;
                }
                var resource = SafeTypes(assembly).FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null);
                if (resource != null)
                {
                    return resource;
                }
            }
            return null;
        }

        /// <summary>The .NET type of a layout element: Android.Widget/Android.Views/Android.Webkit for short names.</summary>
        Type ViewType(string name)
        {
            lock (viewTypes)
            {
                Type type;
                if (!viewTypes.TryGetValue(name, out type))
                {
                    var names = name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
                    type = FindType(names, AppDomain.CurrentDomain.GetAssemblies());
                    if (type == null)
                    {
                        var app = AppResource(Context)?.Assembly;
                        var referenced = app == null ? new Assembly[0] : app.GetReferencedAssemblies().Select(LoadOrNull).Where(a => a != null).ToArray();
                        type = FindType(names, referenced);
                    }
                    viewTypes[name] = type;
                }
                return type;
            }
        }

        static Type FindType(string[] names, IEnumerable<Assembly> assemblies)
        {
            return assemblies.SelectMany(SafeTypes)
                .FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && names.Any(n => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase)));
        }

        static Assembly LoadOrNull(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    /// <summary>The attributes of one layout element.</summary>
    internal class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public XmlAttributeSet(XElement element)
        {
            Element = element;
        }

        public XElement Element { get; }

        public int AttributeCount => Element.Attributes().Count(a => !a.IsNamespaceDeclaration);

        public string GetAttributeName(int index)
        {
            return Element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Name.LocalName;
        }

        public string GetAttributeValue(int index)
        {
            return Element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Value;
        }

        public string GetAttributeValue(string namespaceURI, string name)
        {
            return Element.Attribute(XName.Get(name, namespaceURI ?? ""))?.Value;
        }
    }

    internal static class NameExtensions
    {
        public static string Capitalize(this string name)
        {
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }

    public partial class View
    {
        /// <summary>The layout resource this view was inflated from (0 when it was made in code).</summary>
        public int LayoutResource { get; internal set; }

        /// <summary>Whether the view was made from a layout file (then FindViewById hands it back as it is).</summary>
        internal bool Inflated { get; set; }
    }
}
