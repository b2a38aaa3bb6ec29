// Stand-in for MvvmCross 5's binding layout inflation (MvvmCross.Binding.Droid.Views.MvxLayoutInflater,
// MvvmCross.Binding.Droid.Binders.MvxAndroidViewBinder, the Swiss binding-text parser and the
// Checked target binding): each view a layout makes gets its MvxItemTemplate and its MvxBind lines
// ("Target Source[, Converter=Name][, ConverterParameter=Value][, FallbackValue=Value][, Mode=Mode];
// ...") as bindings in the binding context that inflates it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.Binders;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Droid;

namespace MvvmCross.Binding.Droid.Views
{
    /// <summary>A layout inflater that binds each view it makes to its binding context.</summary>
    public class MvxLayoutInflater : LayoutInflater
    {
        readonly MvxAndroidViewBinder binder;

        public MvxLayoutInflater(LayoutInflater original, Context newContext, IMvxBindingContext bindingContext)
            : base(original, newContext)
        {
            binder = new MvxAndroidViewBinder(bindingContext);
        }

        /// <summary>
        /// Only views that Android creates through OnCreateView are bound here, which are those
        /// with an undotted tag name and no installed factory, whereas MvvmCross's inflater also
        /// wraps the factories and view creation so that fully qualified custom views are bound
        /// too.
        /// </summary>
        protected override View OnCreateView(View parent, string name, IAttributeSet attrs)
        {
            var view = base.OnCreateView(parent, name, attrs);
            binder.BindView(view, attrs);
            return view;
        }
    }
}

namespace MvvmCross.Binding.Droid.Binders
{
    public class MvxAndroidViewBinder
    {
        public const string ResAutoNamespace = "http://schemas.android.com/apk/res-auto";

        readonly IMvxBindingContext bindingContext;

        public MvxAndroidViewBinder(IMvxBindingContext bindingContext)
        {
            this.bindingContext = bindingContext;
        }

        public void BindView(View view, IAttributeSet attrs)
        {
            var template = attrs.GetAttributeValue(ResAutoNamespace, "MvxItemTemplate");
            var templateProperty = view.GetType().GetProperty("ItemTemplateId", BindingFlags.Public | BindingFlags.Instance);
            if (template != null && templateProperty != null && templateProperty.CanWrite)
            {
                templateProperty.SetValue(view, LayoutId(template));
            }
            var text = attrs.GetAttributeValue(ResAutoNamespace, "MvxBind");
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            var factory = Mvx.Resolve<IMvxTargetBindingFactoryRegistry>();
            foreach (var description in MvxBindingDescriptionParser.Parse(text))
            {
                var binding = new MvxFullBinding(view, description, factory);
                bindingContext.RegisterBinding(view, binding);
                binding.DataContext = bindingContext.DataContext;
            }
        }

        /// <summary>The id of "@layout/name" in the app's Resource.Layout (the setup's executable assembly).</summary>
        static int LayoutId(string reference)
        {
            // The template is looked up by name through reflection over Resource.Layout, and an
            // unknown name gives 0, whereas MvvmCross reads the attribute's resource id through
            // Android's styled attributes.
            var name = reference.Substring(reference.IndexOf('/') + 1);
            var assembly = Mvx.Resolve<IMvxAndroidGlobals>().ExecutableAssembly;
            var layouts = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested)?.GetNestedType("Layout");
            var field = layouts?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? 0 : (int)field.GetValue(null);
        }
    }

    /// <summary>Reads MvxBind text into binding descriptions; converters are found by name.</summary>
    public static class MvxBindingDescriptionParser
    {
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            // Every ';' and ',' splits the text, even inside quotes, so a quoted
            // ConverterParameter or FallbackValue holding either character is broken up here,
            // whereas MvvmCross's Swiss parser keeps quoted text whole.
            foreach (var clause in text.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                var space = clause.IndexOfAny(new[] { ' ', '\t' });
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? clause : clause.Substring(0, space),
                    SourcePath = "",
                };
                var parts = space < 0 ? new string[0] : clause.Substring(space + 1).Split(',').Select(p => p.Trim()).ToArray();
                foreach (var part in parts)
                {
                    var equals = part.IndexOf('=');
                    if (equals < 0)
                    {
                        description.SourcePath = part == "." ? "" : part;
                        continue;
                    }
                    var key = part.Substring(0, equals).Trim();
                    var value = part.Substring(equals + 1).Trim();
                    switch (key)
                    {
                        case "Converter":
                            description.Converter = Mvx.Resolve<IMvxValueConverterLookup>().Find(value);
                            if (description.Converter == null)
                            {
                                Log.Warn("MvxBind", "Value converter " + value + " not found");
                            }
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = Literal(value);
                            break;
                        case "FallbackValue":
                            description.FallbackValue = Literal(value);
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value, true);
                            break;
                    }
                }
                yield return description;
            }
        }

        /// <summary>A quoted text, a whole or decimal number, true/false, null, or else the text itself.</summary>
        static object Literal(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
            {
                return value.Substring(1, value.Length - 2);
            }
            long whole;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
            {
                return whole;
            }
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            if (value == "true" || value == "false")
            {
                return value == "true";
            }
            return value == "null" ? null : value;
        }
    }
}

namespace MvvmCross.Binding.Droid.Target
{
    /// <summary>A compound button's Checked, two-way: its CheckedChange is reported back.</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view) : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            ((CompoundButton)target).Checked = value is bool isChecked && isChecked;
        }

        public override void SubscribeToEvents()
        {
            var view = Target as CompoundButton;
            if (view != null)
            {
                view.CheckedChange += OnCheckedChange;
            }
        }

        void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FireValueChanged(e.IsChecked);
        }

        protected override void Dispose(bool isDisposing)
        {
            var view = Target as CompoundButton;
            if (view != null)
            {
                view.CheckedChange -= OnCheckedChange;
            }
        }
    }
}
