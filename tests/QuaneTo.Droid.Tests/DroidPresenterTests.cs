/*
 * Checks how DroidPresenter turns view-model requests into activities on the simulated device's
 * back stack. The constructor maps three view models to bare activity classes and registers that
 * map and a top-activity lookup with Mvx. It then starts OtherScreen, so every test begins with
 * one screen already on the stack. Screens lists the stack's activity types from bottom to top,
 * and the asserts compare the whole array.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using Xunit;
using Activity = Android.App.Activity;

namespace QuaneTo.Droid.Tests
{
    [Collection("Mvx")]
    public class DroidPresenterTests : Device
    {
        public class LoginScreen : Activity { }
        public class MainScreen : Activity { }
        public class OtherScreen : Activity { }

        /// <summary>
        /// Gives the presenter whatever activity the simulated system has on top at the moment it
        /// asks, not one captured when this object was made.
        /// </summary>
        class TopActivity : IMvxAndroidCurrentTopActivity
        {
            public Activity Activity => AndroidSystem.TopActivity;
        }

        readonly DroidPresenter presenter = new DroidPresenter();

        public DroidPresenterTests()
        {
            var views = new MvxAndroidViewsContainer(App);
            views.Add(typeof(LoginViewModel), typeof(LoginScreen));
            views.Add(typeof(MainViewModel), typeof(MainScreen));
            views.Add(typeof(ContactsViewModel), typeof(OtherScreen));
            Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(views);
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new TopActivity());
            App.StartActivity(new Intent(App, typeof(OtherScreen)));
        }

        static MvxViewModelRequest Request(Type viewModelType, object parameters = null)
        {
            // Parameter objects are flattened into a dictionary of their properties for the
            // request's bundle. No presentation values are passed.
            return new MvxViewModelRequest(viewModelType, new MvxBundle(parameters?.ToSimplePropertyDictionary()), null);
        }

        Type[] Screens => AndroidSystem.Activities.Select(x => x.GetType()).ToArray();

        [Fact]
        public void LoginAndTheMainScreenOpenedFromTheLoginClearTheBackStack()
        {
            presenter.Show(Request(typeof(ContactsViewModel)));

            presenter.Show(Request(typeof(LoginViewModel)));
            Assert.Equal(new[] { typeof(LoginScreen) }, Screens);

            // The main screen is requested with the parameter value the login flow passes, and
            // that request is expected to clear the stack a second time.
            presenter.Show(Request(typeof(MainViewModel), new ViewModelParameter<string>(DataAccess.Constants.MainViewParametersValue)));
            Assert.Equal(new[] { typeof(MainScreen) }, Screens);
        }

        [Fact]
        public void TheMainScreenOpenedOtherwiseKeepsTheScreensBelowItAndIsReused()
        {
            presenter.Show(Request(typeof(MainViewModel), new { needsFetchData = true }));
            var main = AndroidSystem.TopActivity;
            presenter.Show(Request(typeof(ContactsViewModel)));

            // Showing MainViewModel again brings back the existing MainScreen instead of adding a
            // second one. Assert.Same checks that it is the same instance.
            presenter.Show(Request(typeof(MainViewModel)));

            Assert.Equal(new[] { typeof(OtherScreen), typeof(MainScreen) }, Screens);
            Assert.Same(main, AndroidSystem.TopActivity);
        }
    }
}
