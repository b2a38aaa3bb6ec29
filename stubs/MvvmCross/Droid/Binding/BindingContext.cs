// Stand-in for MvvmCross 5's binding context and fluent binding sets (MvvmCross.Binding.BindingContext):
// a view's bindings follow its data context (the view model); Bind(target).For(x => x.Prop).To(vm =>
// vm.A.B) keeps the target property in step with the source path, both ways where the target reports
// its own changes.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxUpdateableBinding : IMvxDataConsumer, IDisposable
    {
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;

        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<KeyValuePair<object, IMvxUpdateableBinding>> bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        object dataContext;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext)
        {
            this.dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                if (ReferenceEquals(dataContext, value))
                {
                    return;
                }
                dataContext = value;
                foreach (var binding in bindings.ToArray())
                {
                    binding.Value.DataContext = value;
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
        }

        public void ClearAllBindings()
        {
            foreach (var binding in bindings)
            {
                binding.Value.Dispose();
            }
            bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }

        public static void ClearAllBindings(this IMvxBindingContextOwner owner)
        {
            owner.BindingContext?.ClearAllBindings();
        }
    }

    /// <summary>What one binding says: target name, source path, mode, fallback and converter.</summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public MvxBindingMode Mode { get; set; }
        public object FallbackValue { get; set; }
        public MvvmCross.Platform.Converters.IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        readonly TOwner owner;
        readonly List<KeyValuePair<object, MvxBindingDescription>> descriptions = new List<KeyValuePair<object, MvxBindingDescription>>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            this.owner = owner;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxBindingDescription();
            descriptions.Add(new KeyValuePair<object, MvxBindingDescription>(target, description));
            return new MvxFluentBindingDescription<TTarget, TSource>(description);
        }

        public MvxFluentBindingDescription<TOwner, TSource> Bind()
        {
            return Bind(owner);
        }

        /// <summary>Creates every binding of the set against the owner's current data context.</summary>
        public void Apply()
        {
            var context = owner.BindingContext;
            foreach (var pair in descriptions)
            {
                var binding = new MvxFullBinding(pair.Key, pair.Value, Mvx.Resolve<IMvxTargetBindingFactoryRegistry>());
                context.RegisterBinding(pair.Key, binding);
                binding.DataContext = context.DataContext;
            }
            descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        readonly MvxBindingDescription description;

        public MvxFluentBindingDescription(MvxBindingDescription description)
        {
            this.description = description;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            description.TargetName = MvxPropertyPath.Parse(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            description.SourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            description.SourcePath = MvxPropertyPath.Parse(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);
        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);
        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);

        /// <summary>
        /// No WithConversion step is offered here, unlike MvvmCross's fluent description, so in
        /// this stub a converter reaches a binding only through the Converter key of MvxBind text.
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback)
        {
            description.FallbackValue = fallback;
            return this;
        }
    }

    public static class MvxPropertyPath
    {
        /// <summary>"A.B.C" from x => x.A.B.C (a boxing conversion around it is skipped).</summary>
        public static string Parse(LambdaExpression expression)
        {
            // Only chains of member accesses are read here, so an indexer such as x => x.Items[0]
            // throws, whereas MvvmCross's property path parser also accepts indexed paths.
            var body = expression.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }
            var names = new List<string>();
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            if (!(body is ParameterExpression))
            {
                throw new ArgumentException("Property path expected, got " + expression);
            }
            return string.Join(".", names);
        }
    }
}
