using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using QuaneTo.DataAccess;
using SQLite;
using Activity = Android.App.Activity;

namespace QuaneTo.Droid.Tests
{
    /// <summary>
    /// A fresh stand-in device with its storage in a new temporary folder, on which the app is
    /// launched as Android launches it: the application, then the launcher activity. The app's
    /// environment is the local one, so nothing it sends leaves this machine; what the device's
    /// sensors and the sign-in page ask the person is answered from Answers.
    /// </summary>
    public class Device : IDisposable
    {
        public Device()
        {
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            AndroidSystem.Reset();
            AndroidSystem.StorageRoot = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quaneto-droid-" + Guid.NewGuid().ToString("N"))).FullName;
            HostInput.Ask = prompt => Answers.TryDequeue(out var answer) ? answer : null;
            // A new process: no sync animation left running by an earlier test's app (a static of the app).
            typeof(Core.ProjectBaseViewModel).GetField("isAnimating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            App = new QuaneToApp();
            App.OnCreate();

            using (var connection = new SQLiteConnection(Path.Combine(App.FilesDir.AbsolutePath, Core.App.DatabaseName)))
            {
                connection.CreateTable<Settings>();
                new SettingsDbRepositoy(connection).SaveSettings(SettingsKeys.ApiType.ToString(), ((int)ApiType.Local).ToString());
            }
        }

        public QuaneToApp App { get; }

        public ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        public Activity Launch()
        {
            App.StartActivity(new Intent(App, typeof(SplashScreen)));
            return AndroidSystem.TopActivity;
        }

        /// <summary>
        /// Signs the seed user in on the login screen through the hosted login and waits for the main
        /// screen's first sync, which ends by offering fingerprint login.
        /// </summary>
        public MainActivity SignIn()
        {
            Answers.Enqueue("alice@example.com");
            Answers.Enqueue("alice-demo");
            var login = (LoginActivity)Launch();

            ((Core.LoginViewModel)login.ViewModel).DomainLoginCommand.Execute();

            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
            return (MainActivity)AndroidSystem.TopActivity;
        }

        /// <summary>Signs in, dismisses the fingerprint offer and clicks the tab's button in the bottom bar.</summary>
        public T OpenTab<T>(int tabButtonId) where T : class
        {
            var main = SignIn();
            Press("No");
            AndroidSystem.RunOnUiThread(() => main.FindViewById<RadioButton>(tabButtonId).PerformClick());
            WaitFor(() => main.CurrentTabViewModel is T);
            return main.CurrentTabViewModel as T;
        }

        /// <summary>The view model of the screen on top, once a screen of that kind is there.</summary>
        public static T Screen<T>() where T : class
        {
            WaitFor(() => (AndroidSystem.TopActivity as MvvmCross.Core.Views.IMvxView)?.ViewModel is T);
            return (AndroidSystem.TopActivity as MvvmCross.Core.Views.IMvxView)?.ViewModel as T;
        }

        /// <summary>Waits for the app's background work to reach a state, at most 20 s; a condition that
        /// throws read a list the app was changing, which counts as not yet.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!Holds(condition) && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
        }

        static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>A tap: the work runs on the UI loop, as a touch does, outside the test runner's
        /// synchronization context, which would move the app's awaits off that loop.</summary>
        public static void Tap(Action action)
        {
            System.Threading.Tasks.Task.Run(() => AndroidSystem.RunOnUiThread(action)).Wait();
        }

        /// <summary>
        /// Taps the row that shows the item in a list of the screen on top, or the view with that id
        /// in the row, once the list shows it.
        /// </summary>
        public static void TapRow(object item, int? viewId = null)
        {
            MvxRecyclerViewHolder row = null;
            WaitFor(() =>
            {
                AndroidSystem.RunOnUiThread(() => row = QuaneTo.Host.Program.Views(AndroidSystem.TopActivity.Window.DecorView).OfType<AndroidX.RecyclerView.Widget.RecyclerView>()
                    .SelectMany(list => list.ViewHolders).OfType<MvxRecyclerViewHolder>().FirstOrDefault(holder => holder.DataContext == item));
                return row != null;
            });
            AndroidSystem.RunOnUiThread(() => (viewId == null ? row.ItemView : row.ItemView.FindViewById<View>(viewId.Value)).PerformClick());
        }

        /// <summary>Presses the button with that text on the dialog on top.</summary>
        public static void Press(string text)
        {
            var dialog = (AlertDialog)AndroidSystem.TopDialog;
            Enum.GetValues(typeof(DialogButtonType)).Cast<int>()
                .Select(dialog.GetButton)
                .Single(button => button != null && button.Text == text)
                .PerformClick();
        }

        public virtual void Dispose()
        {
            AndroidSystem.Reset();
            Mvx.Reset();
            MvxAndroidSetupSingleton.Reset();
            try
            {
                Directory.Delete(AndroidSystem.StorageRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
