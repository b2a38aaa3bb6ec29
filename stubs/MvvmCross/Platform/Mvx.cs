// Stand-in for MvvmCross 5's IoC entry point (MvvmCross.Platform.Mvx): a small container that keeps
// registrations and constructs types by their constructor, resolving each parameter from itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly object sync = new object();
        static readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

        /// <summary>Forgets every registration (a new app start).</summary>
        public static void Reset()
        {
            lock (sync)
            {
                factories.Clear();
            }
        }

        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            RegisterType(typeof(TInterface), typeof(TType));
        }

        public static void RegisterType(Type interfaceType, Type type)
        {
            Register(interfaceType, () => IocConstruct(type));
        }

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Register(typeof(TInterface), () => constructor());
        }

        public static void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            Register(typeof(TInterface), () => theObject);
        }

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(constructor);
            Register(typeof(TInterface), () => lazy.Value);
        }

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            RegisterSingleton<TInterface>((TInterface)IocConstruct(typeof(TType)));
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            RegisterSingleton<TInterface>(() => (TInterface)IocConstruct(typeof(TType)));
        }

        static void Register(Type type, Func<object> factory)
        {
            lock (sync)
            {
                factories[type] = factory;
            }
        }

        public static bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public static bool CanResolve(Type type)
        {
            lock (sync)
            {
                return factories.ContainsKey(type);
            }
        }

        public static T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public static object Resolve(Type type)
        {
            Func<object> factory;
            lock (sync)
            {
                factories.TryGetValue(type, out factory);
            }
            if (factory == null)
            {
                throw new InvalidOperationException("Failed to resolve type " + type.FullName);
            }
            return factory();
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            if (CanResolve(typeof(T)))
            {
                resolved = Resolve<T>();
                return true;
            }
            resolved = null;
            return false;
        }

        public static T IocConstruct<T>() where T : class
        {
            return (T)IocConstruct(typeof(T));
        }

        /// <summary>
        /// Uses the public constructor with the most parameters whose types are all registered (or
        /// optional), the way MvvmCross constructs view models and services.
        /// </summary>
        public static object IocConstruct(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            // This stub falls back to a constructor with fewer parameters when one cannot be
            // filled. MvvmCross takes only the constructor with the most parameters and fails if
            // it cannot resolve them.
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => p.IsOptional || CanResolve(p.ParameterType)))
                {
                    var arguments = parameters
                        .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                        .ToArray();
                    try
                    {
                        return constructor.Invoke(arguments);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            throw new InvalidOperationException("Failed to construct " + type.FullName + ": no constructor whose parameters are all registered");
        }
    }
}
