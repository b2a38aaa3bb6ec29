/*
 * Runs session tests end to end: sign-in with and without a fingerprint, logout, menus and tabs,
 * sync, settings, push messages, the version block and the warehouse choice. Helpers drive the UI
 * as a person would. OpenMenu finds a drawer row by its translated name, and the sign-in helpers
 * answer the fingerprint offer. Assertions go through repositories resolved from Mvx or by
 * counting rows straight from the app's SQLite file. Some tests first replace the server, either
 * with new arguments or with an edited seed, because its state decides how the app reacts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Android.App;
using Android.Widget;
using Firebase.Messaging;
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
        /// <summary>
        /// This field is not readonly because Restart, StartServer and one test replace the server,
        /// each disposing the old one first. Dispose then stops whichever server is current.
        /// </summary>
        Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// Uses the app's own translations so that assertions and menu lookups match the language
        /// the app is showing.
        /// </summary>
        static string Text(string key) => Mvx.Resolve<ITranslatePlugin>().GetText(key);

        /// <summary>Taps the drawer menu entry with that (translated) name.</summary>
        static void OpenMenu(MainActivity main, string key)
        {
            var viewModel = (MainViewModel)main.ViewModel;
            // The menu is waited for because it is still null right after the main screen opens.
            WaitFor(() => viewModel.Menu != null);
            // The index in Menu is used as the ListView row, so the list's rows must follow the
            // menu's order.
            var position = viewModel.Menu.FindIndex(x => x.Name == Text(key));
            main.FindViewById<ListView>(Resource.Id.main_menuList).PerformItemClick(null, position, position);
        }

        /// <summary>
        /// Accepts the fingerprint offer. The queued "y" is the scripted finger that is recognised,
        /// whereas "n" makes the registration fail. The helper returns only once the repository
        /// reports a registration.
        /// </summary>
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
            // The user name and password are queued in the order the domain login asks for them.
            Answers.Enqueue(userName);
            Answers.Enqueue(password);
            ((LoginViewModel)((LoginActivity)Launch()).ViewModel).DomainLoginCommand.Execute();
            // The login is finished when the fingerprint offer appears. That offer is declined
            // here, so no biometric login is stored.
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
            Press("No");
            return (MainActivity)AndroidSystem.TopActivity;
        }

        static SettingsViewModel OpenSettings(MainActivity main)
        {
            OpenMenu(main, "Settings");
            // After the menu tap, the settings activity is on top. Its content is waited for
            // because it arrives after the screen opens.
            var settings = (SettingsViewModel)((SettingsActivity)AndroidSystem.TopActivity).ViewModel;
            WaitFor(() => settings.Content != null);
            return settings;
        }

        static void LogOut(MainActivity main)
        {
            OpenMenu(main, "Logout");
            Press(Text("Logout"));
            // Logout counts as done only when the session has ended and both the Organisation and
            // Question tables are empty.
            WaitFor(() => !Mvx.Resolve<IUserRepository>().IsLogin() && Count<Organisation>() == 0 && Count<Question>() == 0);
        }

        /// <summary>Rows of a table in the app's SQLite database.</summary>
        static int Count<T>() where T : new()
        {
            // Opens a new connection to the app's database file for each count and closes it
            // afterwards. T must be the table's mapped type.
            using (var connection = new SQLiteConnection(Path.Combine(Application.Context.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                return connection.Table<T>().Count();
            }
        }

        /// <summary>Starts the server again at its address: it has forgotten the tokens it issued.</summary>
        void Restart(params string[] arguments)
        {
            // Keeps the address the app is configured with, so the app reaches the new server
            // without any change. Extra arguments follow the URL: for example,
            // Restart("--TokenLifetime", "2") gives "--urls", the URL, "--TokenLifetime", "2".
            var url = DataAccess.Constants.ApiList[ApiType.Local].Url;
            server.Dispose();
            server = new Server(new[] { "--urls", url }.Concat(arguments).ToArray());
        }

        /// <summary>Starts a server whose seed is the usual one with that change.</summary>
        void StartServer(Action<JsonObject> change)
        {
            // Reads the seed beside the test binaries and lets the caller edit it. The edited seed
            // is written to the device storage root, and the server is restarted with that file.
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();
            change(seed);
            var path = Path.Combine(AndroidSystem.StorageRoot, "seed.json");
            File.WriteAllText(path, seed.ToJsonString());
            server.Dispose();
            server = new Server("--seed", path);
        }

        /// <summary>Every object in a JSON tree.</summary>
        static IEnumerable<JsonObject> Nodes(JsonNode node)
        {
            // Yields in pre-order, each object before the objects inside it.
            if (node is JsonObject item)
            {
                yield return item;
            }
            // The children of an object are its property values, and the children of an array are
            // its elements; any other value has none. JSON nulls are skipped because they have no
            // node to walk.
            var children = node is JsonObject parent ? parent.Select(x => x.Value) : node is JsonArray array ? array : Enumerable.Empty<JsonNode>();
            foreach (var child in children.Where(x => x != null).SelectMany(Nodes))
            {
                yield return child;
            }
        }

        /// <summary>
        /// Logs out after registering a fingerprint, then logs in with the finger. The test expects
        /// the main screen alone and the stored refresh token to equal the one kept with the
        /// fingerprint login.
        /// </summary>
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

        /// <summary>
        /// After the restart, the stored refresh token is unknown to the server. The fingerprint
        /// login must then drop the biometric option, delete the registration, show the expired
        /// toast and stay on the login screen.
        /// </summary>
        [Fact]
        public void AFingerprintLoginTheServerNoLongerKnowsIsRemovedAsExpired()
        {
            LogOut(SignInWithFingerprint());
            // The identity provider starts again and has forgotten the refresh tokens it issued.
            Restart();
            var login = (LoginViewModel)((LoginActivity)AndroidSystem.TopActivity).ViewModel;

            Answers.Enqueue("y");
            login.LoginViaFingerprintCommand.Execute();

            WaitFor(() => !login.IsBiometric);
            Assert.False(login.IsBiometric);
            Assert.False(Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            Assert.Contains(Text("FingerprintExpired"), AndroidSystem.Toasts);
            Assert.IsType<LoginActivity>(Assert.Single(AndroidSystem.Activities));
        }

        /// <summary>
        /// The queued "n" is a finger that isn't recognised. The test waits for any toast and then
        /// expects the registration error among the toasts and no registration.
        /// </summary>
        [Fact]
        public void AFingerNotRecognisedWhenOfferedRegistersNothing()
        {
            SignIn();
            Answers.Enqueue("n");

            Press("Yes");

            WaitFor(() => AndroidSystem.Toasts.Any());
            Assert.Contains(Text("RegisterFingerprintError"), AndroidSystem.Toasts);
            Assert.False(Mvx.Resolve<IFingerprintRepository>().IsRegistered());
        }

        /// <summary>
        /// The fingerprint switch sits in the last section of settings. Clearing it must delete the
        /// registration.
        /// </summary>
        [Fact]
        public void TurningBiometricLoginOffInSettingsRemovesTheStoredLogin()
        {
            var settings = OpenSettings(SignInWithFingerprint());

            // Setting IsSelected alone triggers the removal; no command is run.
            settings.Content.Last().Content.OfType<CellEnableFingerprint>().Single().IsSelected = false;

            WaitFor(() => !Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            Assert.False(Mvx.Resolve<IFingerprintRepository>().IsRegistered());
        }

        /// <summary>
        /// LogOut already waits for the empty tables. The asserts then also check that the login
        /// screen is the only activity.
        /// </summary>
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

        /// <summary>
        /// The server is started with "--TokenLifetime" "2", and after sign-in it is restarted the
        /// same way so the refresh token is forgotten. The sleep lets the id token run out before
        /// the sync, which then can neither use nor renew the session.
        /// </summary>
        [Fact]
        public void AnExpiredSessionThatCannotBeRenewedLogsOutOnTheNextSync()
        {
            server.Dispose();
            server = new Server("--TokenLifetime", "2");
            var main = SignIn();
            Press("No");
            // The identity provider starts again and has forgotten the refresh token; the id
            // token runs out.
            Restart("--TokenLifetime", "2");
            Thread.Sleep(2500);

            ((MainViewModel)main.ViewModel).SyncCommand.Execute();

            // The sync must show the session-expired dialog. After Ok, the app returns to the
            // login screen alone, with the Question table wiped and the user logged out.
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains(Text("SessionExpired")) == true);
            Press(Text("Ok"));
            WaitFor(() => AndroidSystem.TopActivity is LoginActivity && Count<Question>() == 0);
            Assert.IsType<LoginActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.False(Mvx.Resolve<IUserRepository>().IsLogin());
        }

        [Fact]
        public void TheTabsAndTheMenuOpenTheirScreensAndTheFlyoutShowsTheUser()
        {
            var main = SignIn();
            Press("No");

            // The radio button is changed on the UI thread, and the current tab follows it at
            // once.
            AndroidSystem.RunOnUiThread(() => main.ChatRadioButton.Checked = true);
            Assert.IsType<ChatViewModel>(main.CurrentTabViewModel);
            OpenMenu(main, "Contacts");

            WaitFor(() => AndroidSystem.TopActivity is ContactsActivity);
            Assert.IsType<ContactsViewModel>(((ContactsActivity)AndroidSystem.TopActivity).ViewModel);
            // Expects the user name from the seed to be shown in the flyout.
            Assert.Equal("Alice Example", ((MainViewModel)main.ViewModel).UserName);
        }

        /// <summary>
        /// Builds a locked draft answer for object 1001 at location 101 under control 1. It turns
        /// into exactly one queued transaction. The sync must upload it and empty the queue, and
        /// the server must then list an issue with the draft's note among the user's messages for
        /// organisation 10005.
        /// </summary>
        [Fact]
        public void SyncUploadsTheQueuedAnswerAsAnIssueOnTheServer()
        {
            var main = SignIn();
            Press("No");
            var transactions = Mvx.Resolve<ITransactionRepository>();
            // An answer to the issue question of Fridge 1 (Kitchen, Daily hygiene), sent from its
            // object screen while offline: a locked draft turned into a queued transaction.
            Mvx.Resolve<ITemporaryRepository>().SaveTemporary(new Temporary
            {
                Guid = Guid.NewGuid().ToString(), OrganisationId = "10005", ControlId = 1, LocationId = 101, ObjectId = 1001, QuestionsId = 5007,
                Note = "Shelf is broken", IsLocked = true, QuestionType = "IssueNoAttachment", Categories = new List<TransactionCategory>()
            });
            // The object, location and control match the draft's ObjectId, LocationId and
            // ControlId, so this draft is picked up.
            transactions.TryCreateTransactionsFromTemporary(1001, 101, 1, "device");
            Assert.Equal(1, transactions.GetTransactionCount());

            ((MainViewModel)main.ViewModel).SyncCommand.Execute();

            WaitFor(() => transactions.GetTransactionCount() == 0);
            Assert.Equal(0, transactions.GetTransactionCount());
            var myIssues = Mvx.Resolve<IChatRepository>().GetMessages("1.0", true, 10005).Result.Results;
            Assert.Contains(myIssues, x => x.Note == "Shelf is broken");
        }

        [Fact]
        public void APushShowsTheBadgeAndANotificationThatOpensHome()
        {
            var main = SignIn();
            Press("No");
            OpenMenu(main, "Contacts");
            WaitFor(() => AndroidSystem.TopActivity is ContactsActivity);
            // Captures what the app writes to the screen, which is where the badge appears.
            var screen = new StringWriter();
            AndroidSystem.Screen = screen;

            new FirebaseNotificationService().OnMessageReceived(new RemoteMessage(
                new Dictionary<string, string> { ["badge"] = "2" }, new RemoteMessage.Notification("New issue", "Shelf is broken", null)));

            // The "badge" entry of the message data, here "2", is written as "[badge] 2".
            Assert.Contains("[badge] 2", screen.ToString());
            var notification = Assert.Single(AndroidSystem.Notifications.Values);
            Assert.Equal("Shelf is broken", notification.Text);
            // Sending the notification's intent must return to the main screen and leave it as the
            // only activity, with the contacts screen gone.
            notification.ContentIntent.Send();
            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.IsType<MainActivity>(Assert.Single(AndroidSystem.Activities));
        }

        /// <summary>
        /// This user has two organisations. The first settings section lists them, exactly one of
        /// them unselected. Selecting that one must reopen the main screen and make its id the
        /// stored organisation.
        /// </summary>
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
        public void ChoosingDisplayByLocationIsStoredAndListsTheProcessesOfEachLocation()
        {
            var main = SignIn();
            Press("No");
            var settings = OpenSettings(main);

            settings.Content.SelectMany(x => x.Content).OfType<CellDisplayMode>().Single().LocationCommand.Execute();

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.IsType<MainActivity>(AndroidSystem.TopActivity);
            // The display mode is stored as the number of DisplayMode.Location, written as a
            // string.
            Assert.Equal(((int)DisplayMode.Location).ToString(), Mvx.Resolve<ISettingsRepository>().GetSettingsValue(SettingsKeys.DisplayMode.ToString()));

            // Kitchen, Daily hygiene on the Issues tab drills down to that process's objects there.
            AndroidSystem.RunOnUiThread(() => main.FindViewById<RadioButton>(Resource.Id.main_tab_issues).PerformClick());
            // Waits until the Issues tab lists the locations, so that Kitchen is there.
            WaitFor(() => (main.CurrentTabViewModel as IssuesViewModel)?.Content?.Any(l => l.Name == "Kitchen") == true);
            var kitchen = ((IssuesViewModel)main.CurrentTabViewModel).Content.Single(l => l.Name == "Kitchen");
            AndroidSystem.RunOnUiThread(() => ((IssuesViewModel)main.CurrentTabViewModel).SelectionCommand.Execute(kitchen.InnerObjects.Single(p => p.Name == "Daily hygiene")));
            var further = Screen<FurtherViewModel>();
            WaitFor(() => further.Content != null);
            // Kitchen's "Daily hygiene" must give one group whose objects are "Fridge 1" and
            // "Goods reception", in that order.
            Assert.Equal(new[] { "Fridge 1", "Goods reception" }, Assert.Single(further.Content).InnerObjects.Select(o => o.Name));
            Assert.IsType<FurtherActivity>(AndroidSystem.TopActivity);
        }

        /// <summary>
        /// Raises the Android version that the seed's appVersion demands, so this app is below it.
        /// Launching must block the login screen, store the force-update flag as "True", and make
        /// the update command write the store address to the screen.
        /// </summary>
        [Fact]
        public void AnAppBelowTheMinimalVersionOpensBlockedAndSendsTheUserToTheStore()
        {
            StartServer(seed => seed["appVersion"]["android"] = 99.0);
            var screen = new StringWriter();
            AndroidSystem.Screen = screen;

            Launch();

            WaitFor(() => (AndroidSystem.TopActivity as LoginActivity)?.ViewModel is LoginViewModel login && login.IsBlocked);
            var blocked = (LoginViewModel)((LoginActivity)Assert.Single(AndroidSystem.Activities)).ViewModel;
            Assert.True(blocked.IsBlocked);
            Assert.Equal(true.ToString(), Mvx.Resolve<ISettingsRepository>().GetSettingsValue(SettingsKeys.IsForceUpdateNeeded.ToString()));

            blocked.UpdateCommand.Execute();
            Assert.Contains("https://play.google.com/store/apps/details", screen.ToString());
        }

        [Fact]
        public void WithSeveralWarehousesSigningInAsksForTheLocationAndKeepsTheChoice()
        {
            StartServer(seed =>
            {
                // Walks every object in the seed. Each object with LocationID 102 that carries a
                // LocationExternalID gets "WH2", so the organisation has a second warehouse code.
                foreach (var location in Nodes(seed).Where(x => (int?)x["LocationID"] == 102 && x.ContainsKey("LocationExternalID")))
                {
                    location["LocationExternalID"] = "WH2";
                }
            });
            Answers.Enqueue("alice@example.com");
            Answers.Enqueue("alice-demo");
            ((LoginViewModel)((LoginActivity)Launch()).ViewModel).DomainLoginCommand.Execute();

            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains(Text("SelectLocation")) == true);
            // Picks row 1 of the location list, which must be WH2, as the assert below confirms.
            AndroidSystem.RunOnUiThread(() => AndroidSystem.TopDialog.FindViewById<ListView>(Resource.Id.popup_listview).PerformItemClick(null, 1, 1));
            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
            Press("No");
            Assert.Equal("WH2", Mvx.Resolve<IDataRepository>().GetWarehouse(10005).ExternalId);

            var settings = OpenSettings((MainActivity)AndroidSystem.TopActivity);
            // Switches back to WH1 from settings. The choice must again be stored for organisation
            // 10005.
            var kitchen = settings.Content.SelectMany(x => x.Content).OfType<CellWarehouse>().Single(x => x.Item.ExternalId == "WH1");
            settings.SelectionCommand.Execute(kitchen);

            WaitFor(() => AndroidSystem.TopActivity is MainActivity);
            Assert.Equal("WH1", Mvx.Resolve<IDataRepository>().GetWarehouse(10005).ExternalId);
        }
    }
}
