using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using QuaneTo.Droid.Activities;
using SQLite;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The session jobs from the program's start: biometric login, logout, the main screen's menu,
    /// synchronisation, settings, the forced update and push topics.
    /// </summary>
    [Collection("Mvx")]
    public class JobsSessionTests : Device
    {
        readonly Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        static string Text(string key) => Mvx.Resolve<ITranslatePlugin>().GetText(key);

        /// <summary>Taps the drawer menu entry with that (translated) name.</summary>
        static void OpenMenu(MainActivity main, string key)
        {
            var viewModel = (MainViewModel)main.ViewModel;
            WaitFor(() => viewModel.Menu != null);
            var position = viewModel.Menu.FindIndex(x => x.Name == Text(key));
            main.FindViewById<ListView>(Resource.Id.main_menuList).PerformItemClick(null, position, position);
        }

        MainActivity SignInWithFingerprint()
        {
            var main = SignIn();
            Answers.Enqueue("y");
            Press("Yes");
            WaitFor(() => Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            return main;
        }

        MainActivity SignInAs(string userName, string password)
        {
            Answers.Enqueue(userName);
            Answers.Enqueue(password);
            ((LoginViewModel)((LoginActivity)Launch()).ViewModel).DomainLoginCommand.Execute();
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
            Press("No");
            return (MainActivity)AndroidSystem.TopActivity;
        }

        static SettingsViewModel OpenSettings(MainActivity main)
        {
            OpenMenu(main, "Settings");
            var settings = (SettingsViewModel)((SettingsActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => settings.Content != null);
            return settings;
        }

        static void LogOut(MainActivity main)
        {
            OpenMenu(main, "Logout");
            Press(Text("Logout"));
            WaitFor(() => !Mvx.Resolve<IUserRepository>().IsLogin() && Count<Organisation>() == 0 && Count<Question>() == 0);
        }

        /// <summary>Rows of a table in the app's SQLite database.</summary>
        static int Count<T>() where T : new()
        {
            using (var connection = new SQLiteConnection(Path.Combine(Application.Context.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                return connection.Table<T>().Count();
            }
        }

        [Fact]
        public void FingerprintSignsTheRegisteredUserInAgainAfterLogout()
        {
            LogOut(SignInWithFingerprint());
            var login = (LoginViewModel)((LoginActivity)AndroidSystem.TopActivity).ViewModel;
            Assert.True(login.IsBiometric);

            Answers.Enqueue("y");
            login.LoginViaFingerprintCommand.Execute();

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.IsType<MainActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.True(Mvx.Resolve<IUserRepository>().IsLogin());
            Assert.Equal(Mvx.Resolve<IUserRepository>().GetRefreshToken(), Mvx.Resolve<IFingerprintRepository>().Get().RefreshToken);
        }

        [Fact]
        public void TurningBiometricLoginOffInSettingsRemovesTheStoredLogin()
        {
            var settings = OpenSettings(SignInWithFingerprint());

            settings.Content.Last().Content.OfType<CellEnableFingerprint>().Single().IsSelected = false;

            WaitFor(() => !Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            Assert.False(Mvx.Resolve<IFingerprintRepository>().IsRegistered());
        }

        [Fact]
        public void LogoutWipesTheSessionAndShowsTheLoginScreenAlone()
        {
            var main = SignIn();
            Press("No");

            LogOut(main);

            Assert.IsType<LoginActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.Equal(0, Count<Organisation>());
            Assert.Equal(0, Count<Question>());
        }

        [Fact]
        public void TheMainMenuOpensItsScreensAndTheFlyoutShowsTheUser()
        {
            var main = SignIn();
            Press("No");

            OpenMenu(main, "Contacts");

            WaitFor(() => AndroidSystem.TopActivity is ContactsActivity);
            Assert.IsType<ContactsViewModel>(((ContactsActivity)AndroidSystem.TopActivity).ViewModel);
            Assert.Equal("Alice Example", ((MainViewModel)main.ViewModel).UserName);
        }

        [Fact]
        public void SwitchingOrganisationInSettingsMakesTheOtherOrganisationCurrent()
        {
            var settings = OpenSettings(SignInAs("bob@example.com", "bob-demo"));
            var other = settings.Content[0].Content.Cast<CellOrganization>().Single(x => !x.Selected);

            settings.SelectionCommand.Execute(other);

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.IsType<MainActivity>(AndroidSystem.TopActivity);
            Assert.Equal(other.Item.OrganisationId, Mvx.Resolve<IOrganizationRepository>().GetOrganization().Result.OrganisationId);
        }

        [Fact]
        public void ChoosingDisplayByLocationIsStoredAndClosesSettings()
        {
            var main = SignIn();
            Press("No");
            var settings = OpenSettings(main);

            settings.Content.SelectMany(x => x.Content).OfType<CellDisplayMode>().Single().LocationCommand.Execute();

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.IsType<MainActivity>(AndroidSystem.TopActivity);
            Assert.Equal(((int)DisplayMode.Location).ToString(), Mvx.Resolve<ISettingsRepository>().GetSettingsValue(SettingsKeys.DisplayMode.ToString()));
        }
    }
}
