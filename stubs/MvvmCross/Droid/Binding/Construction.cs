// Stand-in for MvvmCross 5's target-binding construction (MvvmCross.Binding.Bindings.Target.Construction):
// factories registered by view type and binding name; a name a factory holds for the view's type (or a
// base type) is built by it, else a public property or event of that name is bound directly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxPluginTargetBindingFactory : IMvxTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        readonly string targetFakePropertyName;
        readonly Func<TTarget, IMvxTargetBinding> targetBindingCreator;

        public MvxCustomBindingFactory(string targetFakePropertyName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            this.targetFakePropertyName = targetFakePropertyName;
            this.targetBindingCreator = targetBindingCreator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes
        {
            get { yield return new MvxTypeAndNamePair(typeof(TTarget), targetFakePropertyName); }
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var typedTarget = target as TTarget;
            return typedTarget == null ? null : targetBindingCreator(typedTarget);
        }
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        readonly Dictionary<string, IMvxPluginTargetBindingFactory> factories = new Dictionary<string, IMvxPluginTargetBindingFactory>();

        static string Key(Type type, string name) => type.FullName + ":" + name;

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var supported in factory.SupportedTypes)
            {
                factories[Key(supported.Type, supported.Name)] = factory;
            }
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                IMvxPluginTargetBindingFactory factory;
                if (factories.TryGetValue(Key(type, targetName), out factory))
                {
                    var binding = factory.CreateBinding(target, targetName);
                    if (binding != null)
                    {
                        return binding;
                    }
                }
            }
            foreach (var face in target.GetType().GetInterfaces())
            {
                IMvxPluginTargetBindingFactory factory;
                if (factories.TryGetValue(Key(face, targetName), out factory))
                {
                    return factory.CreateBinding(target, targetName);
                }
            }
            var property = target.GetType().GetProperty(targetName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                return new MvxPropertyInfoTargetBinding(target, property);
            }
            var eventInfo = target.GetType().GetEvent(targetName, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo != null)
            {
                return new MvxEventNameTargetBinding(target, eventInfo);
            }
            return null;
        }
    }
}
