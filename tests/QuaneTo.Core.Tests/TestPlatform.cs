/*
 * Builds the MvvmCross container state that a Core test runs against. Each TestPlatform clears the
 * static Mvx registry. It then registers a dispatcher that records navigation, a SQLite database
 * and file store inside a fresh temporary folder, a fixed device description, and DispatchProxy
 * fakes for the remaining service interfaces. All fakes share one Calls list, so a test can see
 * which service members the code under test invoked, and in what order. Dispose undoes this: it
 * stops the logger session, closes every connection the database handed out, resets the registry
 * and removes the folder. Because the registry is static, only one TestPlatform should be alive at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Cheesebaron.MvxPlugins.Connectivity;
using Galnolio.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.PhoneCall;
using MvvmCross.Plugins.WebBrowser;
using QuaneTo.DataAccess;
using SQLite;

namespace QuaneTo.Core.Tests
{
    /// <summary>
    /// What the Android setup registers before it creates the app: the database in a temporary
    /// folder, the device, and the other platform services as fakes that record their calls and
    /// answer with empty values.
    /// </summary>
    public sealed class TestPlatform : IDisposable
    {
        /// <summary>
        /// A new Guid in the folder name gives each instance its own folder, so database and log
        /// files never carry over from one test to the next.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "quaneto-core-" + Guid.NewGuid());
        /// <summary>
        /// Filled by Database.GetConnection and kept so that Dispose can close every connection
        /// before it deletes the folder, since an open SQLite file can stop the delete.
        /// </summary>
        readonly List<SQLiteConnection> connections = new List<SQLiteConnection>();

        public TestViewDispatcher Dispatcher { get; } = new TestViewDispatcher();

        /// <summary>
        /// Shared by every fake made through Register; Fake.Invoke locks on this list because a
        /// service may be called from background work.
        /// </summary>
        public List<Call> Calls { get; } = new List<Call>();

        public TestPlatform()
        {
            Directory.CreateDirectory(Folder);
            // Resetting first drops any registrations that an earlier test left behind, so each
            // test resolves only what this constructor registers.
            Mvx.Reset();
            // The same dispatcher serves as both view dispatcher and main-thread dispatcher, so
            // navigation requests and main-thread actions both reach it, and actions run
            // synchronously on the calling thread.
            Mvx.RegisterSingleton<IMvxViewDispatcher>(Dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(Dispatcher);
            // The database receives the platform's own connections list, which is what lets
            // Dispose close connections that the code under test opened.
            Mvx.RegisterSingleton<IDatabase>(new Database(Folder, connections));
            Mvx.RegisterSingleton<IPathHelper>(new PathHelper(Folder));
            Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Folder));
            Mvx.RegisterSingleton<IConnectivity>(new Connectivity());
            Mvx.RegisterSingleton<IDeviceInformation>(new DeviceInformation());
            // Every service from here on is a recording fake whose members return default values,
            // so code that depends on them runs without any device.
            Register<IAuthComponent>();
            Register<INotificator>();
            Register<IFileService>();
            Register<IPushNotification>();
            Register<IShortcutBadger>();
            Register<IFingerprintService>();
            Register<IScanner>();
            Register<IMediaComponent>();
            Register<IListPopup>();
            Register<IBrandingService>();
            Register<IPurchaseOrderReport>();
            Register<IScreenInformation>();
            Register<IStoreFile>();
            Register<ISoundAlertService>();
            Register<IAuditScanner>();
            Register<IBleScannerService>();
            Register<IPackageInfo>();
            Register<ITimer>();
            Register<IMvxWebBrowserTask>();
            Register<IMvxPhoneCallTask>();
        }

        /// <summary>
        /// DispatchProxy.Create builds an implementation of T that routes every call to
        /// Fake.Invoke, which requires T to be an interface. The proxy is cast through object
        /// because its static type is T, and it is given the shared Calls list.
        /// </summary>
        void Register<T>() where T : class
        {
            var fake = DispatchProxy.Create<T, Fake>();
            ((Fake)(object)fake).Calls = Calls;
            Mvx.RegisterSingleton<T>(fake);
        }

        public void Dispose()
        {
            Galnolio.MvvmCross.Logger.Logger.SessionStop();
            foreach (var connection in connections)
            {
                connection.Close();
            }
            // Resetting again leaves the static registry empty, so a later test cannot resolve
            // this instance's fakes or its closed database.
            Mvx.Reset();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
                // A screen's background load may still be writing its log.
            }
        }

        /// <summary>
        /// One recorded invocation: the interface member that was called and the argument array the
        /// proxy received.
        /// </summary>
        public class Call
        {
            public MethodInfo Method;
            public object[] Args;
        }

        /// <summary>Records the call and answers with an empty value (a finished task for async members).</summary>
        public class Fake : DispatchProxy
        {
            public List<Call> Calls;

            /// <summary>
            /// Records the call under the list's lock, then answers with Empty of the member's
            /// declared return type, so an awaiting caller continues at once.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                lock (Calls)
                {
                    Calls.Add(new Call { Method = targetMethod, Args = args });
                }
                return Empty(targetMethod.ReturnType);
            }

            /// <summary>
            /// Recursively builds a neutral result. For void it returns null. For Task it returns a
            /// completed task. For Task&lt;bool&gt; it calls Task.FromResult&lt;bool&gt;(false)
            /// through reflection, because the type argument is only known at run time. For
            /// Task&lt;string&gt; it returns a completed task holding null. Any other value type
            /// gives its default, and any other reference type gives null.
            /// </summary>
            static object Empty(Type type)
            {
                if (type == typeof(void))
                {
                    return null;
                }
                if (type == typeof(Task))
                {
                    return Task.CompletedTask;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { Empty(result) });
                }
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Each GetConnection call opens a new connection to the named file in the test folder.
        /// Asking twice for the same name gives two connections to one file, and both are tracked
        /// for Dispose.
        /// </summary>
        class Database : IDatabase
        {
            readonly string folder;
            readonly List<SQLiteConnection> connections;

            public Database(string folder, List<SQLiteConnection> connections)
            {
                this.folder = folder;
                this.connections = connections;
            }

            public SQLiteConnection GetConnection(string name)
            {
                var connection = new SQLiteConnection(Path.Combine(folder, name));
                connections.Add(connection);
                return connection;
            }
        }

        /// <summary>
        /// Database files and temporary files share the one test folder, so Dispose removes both.
        /// </summary>
        class PathHelper : IPathHelper
        {
            public PathHelper(string folder)
            {
                DatabaseDirectory = folder;
                TemporaryDirectory = folder;
            }

            public string DatabaseDirectory { get; }

            public string TemporaryDirectory { get; }
        }

        /// <summary>
        /// A fixed Android device description, so code that reads device details behaves the same
        /// in every run.
        /// </summary>
        class DeviceInformation : IDeviceInformation
        {
            public string ID => "test-device";
            public string Name => "Test device";
            public string System => "Android";
            public string SystemVersion => "13";
            public PlatformType Platform => PlatformType.Droid;
            public IdiomType Idiom => default(IdiomType);
            public string Model => "Test";
            public string CurrentLanguage => "en";
            public string ReleaseVersion => "2.5";
            public string BuildVersion => "1";
            public bool IsDeviceRooted => false;
        }
    }

    /// <summary>
    /// Records each navigation request; with Load set it also builds the view model the way the
    /// platform presenter does (constructed by the IoC, Init called with the request's values).
    /// </summary>
    public class TestViewDispatcher : IMvxViewDispatcher
    {
        /// <summary>
        /// Every request passed to ShowViewModel, in call order, whether or not Load is set.
        /// </summary>
        public List<MvxViewModelRequest> Requests { get; } = new List<MvxViewModelRequest>();

        public List<IMvxViewModel> ViewModels { get; } = new List<IMvxViewModel>();

        /// <summary>
        /// Off by default, so only the request is recorded. When set, the target view model is also
        /// built, which runs its constructor and its Init with the request's values.
        /// </summary>
        public bool Load { get; set; }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            Requests.Add(request);
            if (Load)
            {
                // Passes null as the saved-state bundle, as for a screen opened fresh rather than
                // restored.
                ViewModels.Add(new MvxViewModelLoader().LoadViewModel(request, null));
            }
            return true;
        }

        /// <summary>
        /// Ignores the hint and reports it as handled.
        /// </summary>
        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return true;
        }

        /// <summary>
        /// Runs the action synchronously and ignores maskExceptions, so an exception thrown by the
        /// action reaches the test.
        /// </summary>
        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            action();
            return true;
        }
    }
}
