// Stand-in for MvvmCross 5's Android views (MvvmCross.Droid.Views): the view contract, the views
// container that maps view models to activities and carries a navigation request in the intent, the
// presenter that starts the activity for a request, and the view dispatcher that hands requests to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner, MvvmCross.Binding.Droid.BindingContext.IMvxLayoutInflaterHolder
    {
    }

    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request);
    }

    public interface IMvxAndroidViewModelLoader
    {
        IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint);
    }

    public interface IMvxAndroidViewsContainer : IMvxAndroidViewModelRequestTranslator, IMvxAndroidViewModelLoader
    {
        void Add(Type viewModelType, Type viewType);

        Type GetViewType(Type viewModelType);
    }

    /// <summary>
    /// Maps view models to views and turns a request into an intent for its activity (the request travels
    /// in the intent's extras) and back into a view model through IMvxViewModelLoader.
    /// </summary>
    public class MvxAndroidViewsContainer : IMvxAndroidViewsContainer
    {
        public const string ExtrasKey = "MvxLaunchData";
        public const string SubViewModelKey = "MvxSubViewModelKey";

        static readonly Dictionary<int, IMvxViewModel> instances = new Dictionary<int, IMvxViewModel>();
        static int nextInstance;

        readonly Dictionary<Type, Type> views = new Dictionary<Type, Type>();
        readonly Context applicationContext;

        public MvxAndroidViewsContainer(Context applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public void Add(Type viewModelType, Type viewType)
        {
            views[viewModelType] = viewType;
        }

        public Type GetViewType(Type viewModelType)
        {
            Type viewType;
            if (viewModelType != null && views.TryGetValue(viewModelType, out viewType))
            {
                return viewType;
            }
            throw new KeyNotFoundException("Could not find view for " + viewModelType);
        }

        public virtual Intent GetIntentFor(MvxViewModelRequest request)
        {
            var intent = new Intent(applicationContext, GetViewType(request.ViewModelType));
            var instanceRequest = request as MvxViewModelInstanceRequest;
            if (instanceRequest != null)
            {
                // The stub keeps the instance in a static dictionary here. MvvmCross keeps it in
                // the child view model cache it resolves from IoC.
                lock (instances)
                {
                    var key = ++nextInstance;
                    instances[key] = instanceRequest.ViewModelInstance;
                    intent.PutExtra(SubViewModelKey, key);
                }
            }
            else
            {
                // This stub carries the request as nested bundles of strings. MvvmCross serializes
                // the request to text with its navigation serializer.
                var launchData = new Bundle();
                launchData.PutString("ViewModelType", request.ViewModelType.AssemblyQualifiedName);
                launchData.PutBundle("ParameterValues", ToBundle(request.ParameterValues));
                launchData.PutBundle("PresentationValues", ToBundle(request.PresentationValues));
                intent.PutExtra(ExtrasKey, launchData);
            }
            intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        public virtual IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint)
        {
            var loader = Mvx.Resolve<IMvxViewModelLoader>();
            if (intent != null && intent.HasExtra(SubViewModelKey))
            {
                lock (instances)
                {
                    var key = intent.GetIntExtra(SubViewModelKey, 0);
                    IMvxViewModel viewModel;
                    if (instances.TryGetValue(key, out viewModel))
                    {
                        instances.Remove(key);
                        return viewModel;
                    }
                }
            }
            var launchData = intent?.GetBundleExtra(ExtrasKey);
            if (launchData == null)
            {
                return viewModelTypeHint == null ? null : loader.LoadViewModel(new MvxViewModelRequest(viewModelTypeHint, null, null), savedState);
            }
            var request = new MvxViewModelRequest(Type.GetType(launchData.GetString("ViewModelType"), true),
                new MvxBundle(FromBundle(launchData.GetBundle("ParameterValues"))),
                new MvxBundle(FromBundle(launchData.GetBundle("PresentationValues"))));
            return loader.LoadViewModel(request, savedState);
        }

        static Bundle ToBundle(IDictionary<string, string> values)
        {
            var bundle = new Bundle();
            if (values != null)
            {
                foreach (var pair in values)
                {
                    bundle.PutString(pair.Key, pair.Value);
                }
            }
            return bundle;
        }

        static IDictionary<string, string> FromBundle(Bundle bundle)
        {
            var values = new Dictionary<string, string>();
            if (bundle != null)
            {
                foreach (var key in bundle.KeySet())
                {
                    values[key] = bundle.GetString(key);
                }
            }
            return values;
        }
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        readonly Dictionary<Type, Func<MvxPresentationHint, bool>> hintHandlers = new Dictionary<Type, Func<MvxPresentationHint, bool>>();

        protected Activity Activity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public virtual void Show(MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            Show(intent);
        }

        protected virtual void Show(Intent intent)
        {
            var activity = Activity;
            // With no top activity, this stub still starts the activity from the application
            // context. MvvmCross logs the warning and starts nothing.
            if (activity == null)
            {
                Log.Warn("MvxBind", "Cannot Resolve current top activity");
                Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.StartActivity(intent);
                return;
            }
            activity.StartActivity(intent);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            return Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);
        }

        public void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint
        {
            hintHandlers[typeof(THint)] = hint => action((THint)hint);
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            Func<MvxPresentationHint, bool> handler;
            if (hintHandlers.TryGetValue(hint.GetType(), out handler) && handler(hint))
            {
                return;
            }
            var close = hint as MvxClosePresentationHint;
            if (close != null)
            {
                Close(close.ViewModelToClose);
                return;
            }
            Log.Warn("MvxBind", "Hint ignored " + hint.GetType().Name);
        }

        /// <summary>Finishes the top activity when it shows that view model.</summary>
        public virtual void Close(IMvxViewModel viewModel)
        {
            var activity = Activity;
            var currentView = activity as IMvxView;
            if (currentView == null)
            {
                Log.Warn("MvxBind", "Ignoring close for viewmodel - rootframe has no current page");
                return;
            }
            if (currentView.ViewModel != viewModel)
            {
                Log.Warn("MvxBind", "Ignoring close for viewmodel - rootframe's current page is not the view for the requested viewmodel");
                return;
            }
            activity.Finish();
        }
    }

    public class MvxAndroidViewDispatcher : MvxAndroidMainThreadDispatcher, IMvxViewDispatcher
    {
        readonly IMvxAndroidViewPresenter presenter;

        public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter)
        {
            this.presenter = presenter;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            return RequestMainThreadAction(() => presenter.Show(request));
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return RequestMainThreadAction(() => presenter.ChangePresentation(hint));
        }
    }

    /// <summary>What every MvvmCross activity does in its lifecycle: set up MvvmCross, load its view model, report to the lifetime monitor.</summary>
    public static class MvxActivityViewExtensions
    {
        public static void EnsureSetupInitialized(this IMvxAndroidView androidView)
        {
            var activity = (Activity)androidView;
            global::MvvmCross.Droid.Platform.MvxAndroidSetupSingleton.EnsureSingletonAvailable(activity.ApplicationContext).EnsureInitialized();
        }

        public static void OnViewCreate(this IMvxAndroidView androidView, Bundle bundle)
        {
            androidView.EnsureSetupInitialized();
            if (androidView.ViewModel == null)
            {
                var activity = (Activity)androidView;
                var loader = Mvx.Resolve<IMvxAndroidViewModelLoader>();
                // This stub ignores the bundle and reports nothing to the lifetime listener.
                // MvvmCross also raises the create lifetime event and restores saved view model
                // state from the bundle.
                androidView.ViewModel = loader.Load(activity.Intent, null, FindAssociatedViewModelTypeOrNull(androidView.GetType()));
            }
        }

        /// <summary>The view model type a view is written for: a generic argument of its base types that is a view model.</summary>
        public static Type FindAssociatedViewModelTypeOrNull(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType)
                {
                    var argument = type.GetGenericArguments().FirstOrDefault(a => typeof(IMvxViewModel).IsAssignableFrom(a) && !a.IsInterface && !a.IsAbstract);
                    if (argument != null)
                    {
                        return argument;
                    }
                }
            }
            return null;
        }

        internal static IMvxAndroidActivityLifetimeListener Lifetime
        {
            get
            {
                IMvxAndroidActivityLifetimeListener listener;
                return Mvx.TryResolve(out listener) ? listener : null;
            }
        }
    }
}
