// Stand-in for MvvmCross 5's Android setup (MvvmCross.Droid.Platform): the steps that bring MvvmCross up
// in the order MvvmCross runs them (first chance, platform services, the app, view model loading, the
// views container, the view dispatcher with the presenter, the view lookup, the binding and converter
// registries), and
// the singleton that finds the app's "Setup" class and runs it once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup : IMvxAndroidGlobals
    {
        IMvxAndroidViewsContainer viewsContainer;

        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; }

        public virtual string ExecutableNamespace => GetType().Namespace;

        public virtual Assembly ExecutableAssembly => GetType().Assembly;

        public virtual void Initialize()
        {
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual void InitializePrimary()
        {
            InitializeFirstChance();
            InitializePlatformServices();
        }

        public virtual void InitializeSecondary()
        {
            // This stub's secondary setup runs only the steps listed here, unlike MvvmCross 5,
            // whose setup in this phase also registers services such as the string-to-type parser,
            // the command helper and the navigation service.
            InitializePluginFramework();
            InitializeApp();
            InitializeViewModelFramework();
            InitializeViewsContainer();
            InitializeViewDispatcher();
            InitializeViewLookup();
            InitializeLastChance();
        }

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializePlatformServices()
        {
            Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);
            var lifetimeMonitor = CreateLifetimeMonitor();
            Mvx.RegisterSingleton<IMvxAndroidActivityLifetimeListener>(lifetimeMonitor);
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(lifetimeMonitor);
        }

        protected virtual MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
        {
            return new MvxAndroidLifetimeMonitor();
        }

        /// <summary>Runs the app's bootstrap actions (the plugin bootstraps among them).</summary>
        protected virtual void InitializePluginFramework()
        {
            // In this stub the step only runs bootstrap actions, unlike MvvmCross, which in this
            // step also creates an IMvxPluginManager, registers it as a singleton and loads
            // plugins through it.
            PerformBootstrapActions();
        }

        protected virtual void PerformBootstrapActions()
        {
            var actions = GetBootstrapOwningAssemblies().SelectMany(SafeTypes)
                .Where(t => !t.IsAbstract && !t.IsInterface && typeof(global::MvvmCross.Platform.Platform.IMvxBootstrapAction).IsAssignableFrom(t)
                    && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in actions)
            {
                ((global::MvvmCross.Platform.Platform.IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            }
        }

        protected virtual IEnumerable<Assembly> GetBootstrapOwningAssemblies()
        {
            return GetViewAssemblies();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeApp()
        {
            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
        }

        protected virtual void InitializeViewModelFramework()
        {
            Mvx.RegisterSingleton<IMvxViewModelLoader>(CreateViewModelLoader());
        }

        protected virtual IMvxViewModelLoader CreateViewModelLoader()
        {
            return new MvxViewModelLoader();
        }

        protected virtual void InitializeViewsContainer()
        {
            viewsContainer = CreateViewsContainer(ApplicationContext);
            Mvx.RegisterSingleton<IMvxAndroidViewsContainer>(viewsContainer);
            Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(viewsContainer);
            Mvx.RegisterSingleton<IMvxAndroidViewModelLoader>(viewsContainer);
        }

        protected virtual IMvxAndroidViewsContainer CreateViewsContainer(Context applicationContext)
        {
            return new MvxAndroidViewsContainer(applicationContext);
        }

        protected virtual void InitializeViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            var dispatcher = new MvxAndroidViewDispatcher(presenter);
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
        }

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new MvxAndroidViewPresenter();
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        /// <summary>
        /// Pairs each view model with its view: a view whose base type is generic in the view model, else
        /// by name (XViewModel shows in XActivity or XView).
        /// </summary>
        protected virtual void InitializeViewLookup()
        {
            var viewTypes = GetViewAssemblies().SelectMany(SafeTypes)
                .Where(t => !t.IsAbstract && typeof(IMvxAndroidView).IsAssignableFrom(t)).ToList();
            var viewModelTypes = GetViewModelAssemblies().SelectMany(SafeTypes)
                .Where(t => !t.IsAbstract && !t.IsInterface && typeof(IMvxViewModel).IsAssignableFrom(t));
            foreach (var viewType in viewTypes)
            {
                var viewModelType = MvxActivityViewExtensions.FindAssociatedViewModelTypeOrNull(viewType);
                if (viewModelType != null)
                {
                    viewsContainer.Add(viewModelType, viewType);
                }
            }
            foreach (var viewModelType in viewModelTypes)
            {
                var baseName = viewModelType.Name.EndsWith("ViewModel") ? viewModelType.Name.Substring(0, viewModelType.Name.Length - "ViewModel".Length) : null;
                var viewType = baseName == null ? null : viewTypes.FirstOrDefault(t => t.Name == baseName + "Activity" || t.Name == baseName + "View");
                if (viewType != null && MvxActivityViewExtensions.FindAssociatedViewModelTypeOrNull(viewType) == null)
                {
                    viewsContainer.Add(viewModelType, viewType);
                }
            }
        }

        protected virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected virtual IEnumerable<Assembly> GetViewModelAssemblies()
        {
            var app = Mvx.Resolve<IMvxApplication>();
            return new[] { app.GetType().Assembly }.Distinct();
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

        protected virtual void InitializeLastChance()
        {
            InitializeBindingBuilder();
        }

        protected virtual void InitializeBindingBuilder()
        {
            var registry = new MvxTargetBindingFactoryRegistry();
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
            FillTargetFactories(registry);
            var converters = new MvvmCross.Platform.Converters.MvxValueConverterRegistry();
            Mvx.RegisterSingleton<MvvmCross.Platform.Converters.IMvxValueConverterLookup>(converters);
            Mvx.RegisterSingleton<MvvmCross.Platform.Converters.IMvxValueConverterRegistry>(converters);
            FillValueConverters(converters);
        }

        /// <summary>The bindings MvvmCross gives Android views beyond their plain properties.</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterFactory(new MvxCustomBindingFactory<Android.Widget.CompoundButton>("Checked", view => new MvvmCross.Binding.Droid.Target.MvxCompoundButtonCheckedTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvvmCross.Binding.Droid.Views.MvxSpinner>("SelectedItem", view => new MvvmCross.Binding.Droid.Target.MvxSpinnerSelectedItemBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvvmCross.Binding.Droid.Views.MvxListView>("SelectedItem", view => new MvvmCross.Binding.Droid.Target.MvxListViewSelectedItemTargetBinding(view)));
        }

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => GetViewAssemblies().Concat(GetViewModelAssemblies()).Distinct();

        /// <summary>Registers the converters of the view and view model assemblies by name.</summary>
        protected virtual void FillValueConverters(MvvmCross.Platform.Converters.IMvxValueConverterRegistry registry)
        {
            foreach (var assembly in ValueConverterAssemblies)
            {
                ((MvvmCross.Platform.Converters.MvxValueConverterRegistry)registry).Fill(assembly);
            }
        }
    }

    /// <summary>Finds the app's Setup (a class named "Setup" deriving from MvxAndroidSetup) and runs it once.</summary>
    public class MvxAndroidSetupSingleton
    {
        static readonly object sync = new object();
        static MvxAndroidSetupSingleton instance;

        readonly MvxAndroidSetup setup;
        bool initialized;

        MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            this.setup = setup;
        }

        public MvxAndroidSetup Setup => setup;

        /// <summary>Forgets the setup (a new start of the app; see Mvx.Reset).</summary>
        public static void Reset()
        {
            lock (sync)
            {
                instance = null;
            }
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (sync)
            {
                if (instance == null)
                {
                    var setupType = FindSetupType(applicationContext);
                    instance = new MvxAndroidSetupSingleton((MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext));
                }
                return instance;
            }
        }

        public void EnsureInitialized()
        {
            lock (sync)
            {
                if (initialized)
                {
                    return;
                }
                initialized = true;
                setup.Initialize();
            }
        }

        static Type FindSetupType(Context applicationContext)
        {
            var assemblies = new[] { applicationContext?.GetType().Assembly }.Where(a => a != null)
                .Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            var setupType = assemblies.SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null).ToArray();
                }
            }).FirstOrDefault(t => t.Name == "Setup" && !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
            if (setupType == null)
            {
                throw new InvalidOperationException("Could not find a Setup class deriving from MvxAndroidSetup");
            }
            return setupType;
        }
    }
}
