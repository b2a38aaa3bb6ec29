/*
 * Each test resets the Mvx, setup and Android statics, points storage at a new temporary folder
 * and owns a Server that is disposed with it. Program.Execute then drives the app with text
 * commands such as tap, press, cmd, set, type, back and push. Prompts are answered from the
 * answers queue in order. SignIn and SignInToMain are the shared opening moves, and the asserts
 * read the activity stack, dialogs, toasts, notifications and the app's SQLite file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Android.App;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using QuaneTo.Host;
using SQLite;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The sign-in job from the program's start, as the host runs it: the environment chosen with the
    /// login screen's hidden picker, the hosted login answered by the person; then what a person taps,
    /// types and receives on the screens after it.
    /// </summary>
    [Collection("Mvx")]
    public class HostTests : IDisposable
    {
        readonly Server server = new Server();
        readonly ConcurrentQueue<string> answers = new ConcurrentQueue<string>();

        public HostTests()
        {
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            AndroidSystem.Reset();
            AndroidSystem.StorageRoot = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quaneto-host-" + Guid.NewGuid().ToString("N"))).FullName;
            // Unlike Device, which answers null once its queue is empty, this returns an empty
            // string when no answer is left.
            HostInput.Ask = prompt => answers.TryDequeue(out var answer) ? answer : string.Empty;
        }

        public void Dispose()
        {
            // The statics are reset here as well, so nothing this test's app left behind reaches
            // the next test in the collection. The server is disposed last.
            AndroidSystem.Reset();
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            server.Dispose();
        }

        void SignIn(string userName, string password)
        {
            Program.Start();
            // Four taps on the logo open the hidden environment picker.
            Program.Execute("tap logo_image 4");
            // The argument is the Local entry's index among ApiList's values. If Local were the
            // third value, the command would be "press 2".
            Program.Execute("press " + DataAccess.Constants.ApiList.Values.ToList().FindIndex(api => api.Type == ApiType.Local));
            // The hosted login's prompts take these two answers in the order they were queued:
            // user name first, then password.
            answers.Enqueue(userName);
            answers.Enqueue(password);
            Program.Execute("cmd DomainLoginCommand");
        }

        [Fact]
        public void SeedUserSignsInAndLandsOnMainWithTheOrganisationsData()
        {
            SignIn("alice@example.com", "alice-demo");

            // The main screen's first sync ends with a dialog, so waiting for any dialog waits for
            // the sync. The organisations and questions are then read straight from the app's
            // database file.
            Device.WaitFor(() => AndroidSystem.TopActivity is MainActivity && AndroidSystem.TopDialog != null);
            Assert.IsType<MainActivity>(AndroidSystem.TopActivity);
            using (var connection = new SQLiteConnection(Path.Combine(Application.Context.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                Assert.NotEmpty(connection.Table<Organisation>().ToList());
                Assert.NotEmpty(connection.Table<Question>().ToList());
            }
        }

        void SignInToMain()
        {
            SignIn("alice@example.com", "alice-demo");
            Device.WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
            // Declines the fingerprint offer so that no dialog sits on top of the main screen.
            Program.Execute("press negative");
        }

        [Fact]
        public void RowsAndTheirFieldsAreReachedByPathAndADialogsFieldIsTyped()
        {
            SignInToMain();
            Program.Execute("click main_tab_issues");
            // The tab's Content fills in the background. The wait makes sure the index path used
            // next exists.
            Device.WaitFor(() => (((MainActivity)AndroidSystem.TopActivity).CurrentTabViewModel as IssuesViewModel)?.Content?.Any() == true);

            // cmd runs a command on the top screen's view model, with the path after it naming the
            // argument: first a row, then that row's first inner object.
            Program.Execute("cmd SelectionCommand Content[0]");
            var further = Device.Screen<FurtherViewModel>();
            Device.WaitFor(() => further?.Content?.Any() == true);
            Program.Execute("cmd SelectionCommand Content[0].InnerObjects[0]");
            var question = Device.Screen<DeviationEventQuestionViewModel>();
            Device.WaitFor(() => question?.Content?.Any() == true);
            // set writes the rest of the line as text into the property at that path on the top
            // screen's view model.
            Program.Execute("set Content[0].Value Shelf cleaned");
            Assert.Equal("Shelf cleaned", ((CellBaseCategory)question.Content[0]).Value);

            // Two backs leave the question screen and the drill-down and return to the main
            // activity.
            Program.Execute("back");
            Program.Execute("back");
            var main = (MainViewModel)((MainActivity)AndroidSystem.TopActivity).ViewModel;
            // The menu index is found by icon, so the command does not depend on the order of the
            // menu.
            Program.Execute("cmd MenuSelection Menu[" + main.Menu.FindIndex(x => x.Icon == "inventory_icon_app") + "]");
            Device.Screen<AuditViewModel>();
            Program.Execute("cmd AddNewAuditCommand");
            var creation = Device.Screen<AuditCreationViewModel>();
            Device.WaitFor(() => creation?.Content?.Any() == true);
            // Here the path names the command itself on a nested item, and no argument follows.
            Program.Execute("cmd Content[0].AuditCreationItemModels[1].SelectionCommand");
            Program.Execute("cmd AddNewAuditCommand");
            // type enters the text into the field of the dialog on top. press negative then closes
            // it, and the audit is still expected under that name.
            Program.Execute("type Freezer count");
            Program.Execute("press negative");

            var details = Device.Screen<AuditDetailsViewModel>();
            // BlockedForUser being set is taken as the sign that the new audit has loaded on the
            // details screen.
            Device.WaitFor(() => details?.Audit?.Item.BlockedForUser != null);
            Assert.Equal("Freezer count", details.Audit.Item.Name);
        }

        [Fact]
        public void APushReachesTheDeviceOnlyOnATopicItIsSubscribedTo()
        {
            // A new install: no subscriptions are left from an earlier device in this process.
            Firebase.Iid.FirebaseInstanceId.Instance.DeleteInstanceId();
            SignInToMain();
            // Result blocks until the repository's task finishes, which gives the organisation id
            // used in the topic name.
            var organisation = Mvx.Resolve<IOrganizationRepository>().GetOrganization().Result.OrganisationId;
            // Notifications shown before the pushes are noted, so only new ones are counted.
            var earlier = AndroidSystem.Notifications.Keys.ToList();

            Program.Execute("push organisation_" + organisation + " New issue | Shelf is broken");
            // This push goes to another organisation's topic, which this device is not subscribed
            // to. Exactly one new notification is therefore expected.
            Program.Execute("push organisation_20001 Other | Not for this organisation");

            var shown = AndroidSystem.Notifications.Where(x => !earlier.Contains(x.Key)).Select(x => x.Value);
            Assert.Equal("Shelf is broken", Assert.Single(shown).Text);
        }

        [Fact]
        public void WrongPasswordLeavesTheUserOnLoginWithTheMessage()
        {
            SignIn("alice@example.com", "wrong");

            Device.WaitFor(() => AndroidSystem.Toasts.Any());
            // The toast is compared with the translation plugin's CanNotLogin text, so the check
            // holds whatever language is loaded.
            Assert.Equal(Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>().GetText("CanNotLogin"), Assert.Single(AndroidSystem.Toasts));
            Assert.IsType<LoginActivity>(Assert.Single(AndroidSystem.Activities));
            // Besides the message, the login screen must be the only activity and the user
            // repository must report no login.
            Assert.False(Mvx.Resolve<IUserRepository>().IsLogin());
        }
    }
}
