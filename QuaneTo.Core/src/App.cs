using System;
using System.Reflection;
using QuaneTo.DataAccess;
using Galnolio.DataAccess;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Logger;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using SQLite;

namespace QuaneTo.Core
{
	/// <summary>
	/// The MvvmCross application, created by the platform setup once the platform services (the
	/// database, the sign-in component, the device services) are registered. It registers what the
	/// view models resolve and chooses the first screen.
	/// </summary>
	public class App : MvxApplication
	{
		/// <summary>
		/// Name of the app's SQLite database, handed to the platform's IDatabase.
		/// </summary>
		public const string DatabaseName = "QuaneTo.db3";

		public const string DefaultLanguage = "en";

		public override void Initialize()
		{
			base.Initialize();

			if (!Mvx.CanResolve<IMvxMessenger>())
			{
				Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
			}

			Mvx.RegisterSingleton(new ViewState());

			var translateLoader = new TranslatePluginLoader();
			translateLoader.Configure(new TranslatePluginConfiguration
			{
				DefaultNamespace = typeof(App).GetTypeInfo().Assembly.GetName(),
				DefaultLanguage = DefaultLanguage
			});
			translateLoader.EnsureLoaded();

			RegisterRepositories();
			StartLogSession();

			RegisterAppStart(new AppStart());
		}

		/// <summary>
		/// Every repository works on the one connection to the app's database. The repositories
		/// are built anew on each resolve, because a repository reads the chosen backend when it
		/// is built and the login screen can change it.
		/// </summary>
		private void RegisterRepositories()
		{
			var connection = Mvx.Resolve<IDatabase>().GetConnection(DatabaseName);
			CreateTables(connection);

			Func<IAuthComponent> auth = () => Mvx.Resolve<IAuthComponent>();
			Mvx.RegisterType<ISettingsRepository>(() => new SettingsDbRepositoy(connection));
			Mvx.RegisterType<IChecklistRepository>(() => new ChecklistRepository(connection));
			Mvx.RegisterType<IEntryRepository>(() => new EntryRepository(connection));
			Mvx.RegisterType<ITemporaryRepository>(() => new TemporaryRepository(connection));
			Mvx.RegisterType<IUserRepository>(() => new UserRepository(connection, auth()));
			Mvx.RegisterType<ITransactionRepository>(() => new TransactionRepository(connection, auth()));
			Mvx.RegisterType<IDataRepository>(() => new DataRepository(connection, auth()));
			Mvx.RegisterType<IOrganizationRepository>(() => new OrganizationRepository(connection, auth()));
			Mvx.RegisterType<IEventRepository>(() => new EventRepository(connection, auth()));
			Mvx.RegisterType<IRequiredProcessSettingsRepository>(() => new RequiredProcessSettingsRepository(connection, auth()));
			Mvx.RegisterType<IChatRepository>(() => new ChatRepository(connection, auth()));
			Mvx.RegisterType<IPurchaseOrderRepository>(() => new PurchaseOrderRepository(connection, auth()));
			Mvx.RegisterType<IDespatchAdviceRepository>(() => new DespatchAdviceRepository(connection, auth()));
			Mvx.RegisterType<IAuditRepository>(() => new AuditRepository(connection, auth()));
			Mvx.RegisterType<IActivityRepository>(() => new ActivityRepository(connection, auth()));
			Mvx.RegisterType<IReportTypesRepository>(() => new ReportTypesRepository(connection, auth()));
			Mvx.RegisterType<IContactsRepository>(() => new ContactsRepository(connection, auth()));
			Mvx.RegisterType<IContactsFilterRepository>(() => new ContactsFilterRepository(connection, auth()));
			Mvx.RegisterType<IBarcodeRepository>(() => new BarcodeRepository(connection, auth()));
			Mvx.RegisterType<IBleSensorsRepository>(() => new BleSensorsRepository(connection, auth()));
			Mvx.RegisterType<IFingerprintRepository>(() => new FingerprintRepository(connection, auth()));
			Mvx.RegisterType<ILoggerRepository>(() => new LoggerRepository(connection, auth()));
			Mvx.RegisterType<IProceduresRepository>(() => new ProceduresRepository(connection, auth()));
			Mvx.RegisterType<IProductRepository>(() => new ProductRepository(connection, auth()));
			Mvx.RegisterType<ISensorRepository>(() => new SensorRepository(connection, auth()));
		}

		/// <summary>
		/// Creates the tables that are missing (the settings too: every repository reads its
		/// backend from them) and adds new columns, on every start; stored data stays.
		/// </summary>
		private static void CreateTables(SQLiteConnection connection)
		{
			new DataDbRepository(connection).CreateTable(true);

			// The chat list reads its refresh interval (seconds) from the settings, where nothing
			// else stores it: a new device gets the default.
			var settings = new SettingsDbRepositoy(connection);
			if (settings.GetSettingsValue(SettingsKeys.ChatRefreshInterval.ToString()) == null)
			{
				settings.SaveSettings(SettingsKeys.ChatRefreshInterval.ToString(), "60");
			}
		}

		/// <summary>
		/// The library logger writes to the app's log files, unless the platform has started a
		/// session already.
		/// </summary>
		private static void StartLogSession()
		{
			if (Galnolio.MvvmCross.Logger.Logger.Instance != null)
			{
				return;
			}

			var device = Mvx.Resolve<IDeviceInformation>();
			var parameters = new RequiredLogParameters
			{
				DeviceId = device.ID,
				DeviceType = device.Model,
				SessionId = Galnolio.MvvmCross.Logger.Logger.NewSessionId(),
				AppId = "QuaneTo",
				AppVersion = device.ReleaseVersion,
				System = device.System,
				SystemVersion = device.SystemVersion,
				LogLevel = LogLevel.Info
			};
			Galnolio.MvvmCross.Logger.Logger.SessionStart(parameters, new XmlFormatter(), new FileHandler("Logs"));
		}

		/// <summary>
		/// A stored login opens the main screen, refreshing its data; otherwise the login screen.
		/// </summary>
		public class AppStart : MvxNavigatingAppStart, IMvxAppStart
		{
			public void Start(object hint = null)
			{
				if (Mvx.Resolve<IUserRepository>().IsLogin())
				{
					Show(typeof(MainViewModel), new { needsFetchData = true });
				}
				else
				{
					Show(typeof(LoginViewModel), hint);
				}
			}
		}
	}
}
