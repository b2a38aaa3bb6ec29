/*
 * Start clears the MvvmCross container, the setup singleton and the Android screen state, then
 * builds a new Application and initializes MvvmCross with this Setup. Show asks the view
 * dispatcher for a view model and returns the one held by the new top ScreenActivity.
 */
using Android.App;
using Android.Content;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Core.Droid;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;

namespace Galnolio.Droid.Tests
{
    /// <summary>The app under test: MvvmCross finds this Setup the way it finds an app's.</summary>
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new MvxApplication();
        }

        /// <summary>A fresh Android app with MvvmCross set up.</summary>
        public static Application Start()
        {
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            AndroidSystem.Reset();
            var app = new Application();
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(app).EnsureInitialized();
            return app;
        }

        public static T Show<T>() where T : IMvxViewModel
        {
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(T), null, null));
            // Expects the dispatcher to have opened a ScreenActivity before it returns. The cast
            // fails if an activity of another type is on top.
            return (T)((ScreenActivity)AndroidSystem.TopActivity).ViewModel;
        }
    }

    public class ScreenViewModel : BaseViewModel
    {
        public int Created { get; private set; }

        public override void OnCreate()
        {
            // Counts OnCreate calls so tests can assert that it ran exactly once.
            Created++;
        }
    }

    public class ScreenActivity : BaseActivity<ScreenViewModel>
    {
        public ScreenViewModel Current => CurrentViewModel;
    }
}
