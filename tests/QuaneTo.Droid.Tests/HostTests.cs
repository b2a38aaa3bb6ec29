using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Android.App;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using QuaneTo.DataAccess;
using QuaneTo.Host;
using SQLite;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// The sign-in job from the program's start, as the host runs it: the environment chosen with the
    /// login screen's hidden picker, the hosted login answered by the person.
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
            HostInput.Ask = prompt => answers.TryDequeue(out var answer) ? answer : string.Empty;
        }

        public void Dispose()
        {
            AndroidSystem.Reset();
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            server.Dispose();
        }

        void SignIn(string userName, string password)
        {
            Program.Start();
            Program.Execute("tap logo_image 4");
            Program.Execute("press " + DataAccess.Constants.ApiList.Values.ToList().FindIndex(api => api.Type == ApiType.Local));
            answers.Enqueue(userName);
            answers.Enqueue(password);
            Program.Execute("cmd DomainLoginCommand");
        }

        [Fact]
        public void SeedUserSignsInAndLandsOnMainWithTheOrganisationsData()
        {
            SignIn("alice@example.com", "alice-demo");

            Device.WaitFor(() => AndroidSystem.TopActivity is MainActivity && AndroidSystem.TopDialog != null);
            Assert.IsType<MainActivity>(AndroidSystem.TopActivity);
            using (var connection = new SQLiteConnection(Path.Combine(Application.Context.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                Assert.NotEmpty(connection.Table<Organisation>().ToList());
                Assert.NotEmpty(connection.Table<Question>().ToList());
            }
        }

        [Fact]
        public void WrongPasswordLeavesTheUserOnLoginWithTheMessage()
        {
            SignIn("alice@example.com", "wrong");

            Device.WaitFor(() => AndroidSystem.Toasts.Any());
            Assert.Equal(Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>().GetText("CanNotLogin"), Assert.Single(AndroidSystem.Toasts));
            Assert.IsType<LoginActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.False(Mvx.Resolve<IUserRepository>().IsLogin());
        }
    }
}
