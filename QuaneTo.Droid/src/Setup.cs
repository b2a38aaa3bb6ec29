/*
 * Wires the Android app into MvvmCross at startup. It names the core application to build,
 * registers platform implementations of core service interfaces in the IoC container, adds custom
 * binding targets that layouts can use, and creates the view presenter. MvvmCross calls these
 * overrides itself during setup, and InitializeFirstChance runs early in that sequence, so its
 * registrations can be resolved once the core app and view models start asking for them. It also
 * hooks Android's unhandled exception event so that crashes are written to the logs.
 */
using Android.Content;
using MvvmCross.Binding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using QuaneTo.Core;
using MvvmCross.Localization;
using MvvmCross.Binding.Bindings.Target.Construction;
using Android.Widget;
using AndroidSwipeLayout;

using System;
using Square.Picasso;
using QuaneTo.Droid.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Droid.Views;
using Android.Graphics.Drawables;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform.Converters;
using Android.Views;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using AndroidX.ViewPager.Widget;
using AndroidX.Core.View;
using QuaneTo.Core.Utils;
using Logger = QuaneTo.Core.Utils.Logger;
using Android.Runtime;

namespace QuaneTo.Droid
{
    public class Setup : MvxAndroidSetup
    {
        Galnolio.MvvmCross.Logger.CombinedHandler combinedHandler;
        Galnolio.MvvmCross.Logger.RequiredLogParameters parameters;
        Galnolio.MvvmCross.Logger.FileHandler fileHandler;

        /// <summary>
        /// The application context goes to the base class, which exposes it as ApplicationContext
        /// for GetAppVersion.
        /// </summary>
        public Setup(Context applicationContext) : base(applicationContext)
        {

        }

        protected override IMvxApplication CreateApp()
        {
            // The returned core application is what MvvmCross initializes after this platform
            // setup.
            return new Core.App();
        }

        protected override void InitializeFirstChance()
        {
            // The base call comes first so the MvvmCross setup it performs is in place before the
            // registrations below.
            base.InitializeFirstChance();
            // RegisterType builds a new instance of the implementation each time the interface is
            // resolved, so consumers of these services share no instance through the container.
            Mvx.RegisterType<Galnolio.DataAccess.IDatabase, Galnolio.DataAccess.Droid.DroidDatabase>();
            Mvx.RegisterType<Galnolio.DataAccess.IPathHelper, Galnolio.DataAccess.Droid.DroidPathHelper>();
            Mvx.RegisterType<IMediaComponent, DroidMediaComponent>();
            Mvx.RegisterType<IScanner, DroidScanner>();
            Mvx.RegisterType<IFileService, FileService>();
            Mvx.RegisterType<IPushNotification, DroidPushNotification>();
            Mvx.RegisterType<ISoundAlertService, DroidSoundAlertService>();
            Mvx.RegisterType<IShortcutBadger, DroidShortcutBadger>();
            Mvx.RegisterType<IFingerprintService, DroidFingerprintService>();
            Mvx.RegisterType<IPurchaseOrderReport, DroidPurchaseOrderReport>();
            Mvx.RegisterType<IBrandingService, DroidBrandingService>();
            Mvx.RegisterType<IListPopup, ListPopupService>();
            Mvx.RegisterType<IAuditScanner, DroidAuditScanner>();
            // RegisterSingleton stores this one prebuilt object, and every resolve of the
            // interface returns it, so its state is shared across the whole app.
            Mvx.RegisterSingleton<IScreenInformation>(new DroidScreenInformation());
            Mvx.RegisterType<Galnolio.MvvmCross.Core.ITimer, Galnolio.MvvmCross.Core.Droid.DroidTimer>();
            Mvx.RegisterType<IStoreFile, DroidStoreFile>();
            Mvx.RegisterSingleton<IScreenInformation>(new DroidScreenInformation());
            Mvx.RegisterSingleton<INotificator>(new DroidNotificator());
            Mvx.RegisterSingleton<Galnolio.MvvmCross.Core.IDeviceInformation>(new DeviceInformation());
            Mvx.RegisterSingleton<IPackageInfo>(new PackageInfo());
            Mvx.RegisterSingleton<IAuthComponent>(new AuthComponent());
            // A single BLE scanner instance means every consumer sees the same scanning state.
            Mvx.RegisterSingleton<IBleScannerService>(new DroidBleScannerService());
            // Subscribing during first-chance setup routes Android-side unhandled exceptions from
            // this point on to the handler below. The handler does not set e.Handled, so the
            // default crash handling still applies after logging.
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentUnhandledExceptionRaiser;
        }

        protected override void InitializePlatformServices()
        {
            base.InitializePlatformServices();
        }
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The base call keeps the standard MvvmCross targets. Each entry below adds a named
            // binding target for one view type, so a layout can bind, for example, "HtmlText" on a
            // TextView.
            base.FillTargetFactories(registry);
            // Each lambda builds a new binding object for the specific view being bound. The name
            // string is what layouts refer to, so renaming it breaks every binding that uses it.
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("HtmlText", (view) => new HtmlTextBindings(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("MediaFile", (view) => new MediaFileImageBindings(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("MyRotation", (view) => new RotationImageBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<EditText>("KeyboardType", (view) => new KeyboardTypeBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("LeftPadding", (view) => new PaddingLeftTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<CalendarRelativeLayout>("DatePicker", (view) => new DatePickerBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TimeRelativeLayout>("TimePicker", (view) => new TimePickerBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<DateTimeRelativeLayout>("DateTimePicker", (view) => new DateTimePickerBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SeekBar>("MaxValue", (view) => new SeekBarMaxValueBinding(view)));
            // Several names can target the same view type; each name is a separate target with its
            // own binding class, so "Items", "Index" and "CarouselItems" on one ViewPager do not
            // collide.
            registry.RegisterFactory(new MvxCustomBindingFactory<ViewPager>("Items", (view) => new ViewPagerItemsBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ViewPager>("Index", (view) => new ViewPagerIndexBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ViewPager>("CarouselItems", (view) => new CarouselItemsBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("Animate", (view) => new AnimateImageBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("TintColor", (view) => new TintColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundTintColor", (view) => new BackgroundTintColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("IsEnabled", (view) => new ViewStateBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ViewPager>("WeekItems", (view) => new WeekViewPagerItemsBindings(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColorId", (view) => new BackgroundColorIdBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColor", (view) => new BackgroundColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextViewColorId", (view) => new TextViewColorIdBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextViewColor", (view) => new TextViewColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextViewHintColor", (view) => new TextViewHintColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("DrawableTintColor", (view) => new DrawableTintColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<Button>("ButtonTextColor", (view) => new ButtonTextColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextViewStyle", (view) => new TextViewStyleBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ViewPager>("MonthItems", (view) => new MonthsViewPagerItemsBindings(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvxSwipeRefreshLayout>("IsRefresh", (view) => new SwipeRefreshLayoutBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("Underline", (view) => new UnderlineTextBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SwipeLayout>("ClickToClose", (view) => new ClickToCloseBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SwipeLayout>("SwipeEnabled", (view) => new SwipeLayoutEnabledBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SwipeLayout>("EnableSwipe", (view) => new EnableSwipeBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("ExpandAnimation", (view) => new ExpandAnimationBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("ExpandDownAnimation", (view) => new ExpandDownAnimationBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ProgressBar>("Value", (view) => new ProgressBarValueBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageButton>("WebUrl", (view) => new WebUrlImageBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SearchEditText>("SearchCommand", (view) => new SearchEditTextCommandBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SwipeLayout>("Close", (view) => new SwipeLayoutCloseBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<SeekBar>("SeekbarColor", (view) => new SeekbarColorBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<EditText>("MaxLength", (view) => new EditTextMaxLengthBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<BindableWebView>("PdfUrl", (view) => new PdfUrlWebViewBinding(view)));
        }


        /// <summary>
        /// The presenter is built through IoC so its constructor dependencies are injected. It is
        /// then registered as the singleton for IMvxAndroidViewPresenter, so code that resolves
        /// that interface gets the same instance MvvmCross uses.
        /// </summary>
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = Mvx.IocConstruct<DroidPresenter>();
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        /// <summary>
        /// Writes the exception to two loggers: the library logger as Fatal, but only when its
        /// Instance exists, and the app logger in every case as an Error.
        /// </summary>
        void AndroidEnvironmentUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            // The null check lets logging still proceed when a crash happens before the library
            // logger has been created.
            if (Galnolio.MvvmCross.Logger.Logger.Instance != null)
            {
                Galnolio.MvvmCross.Logger.Logger.Instance.Fatal(e.Exception.ToString());
            }
            // Here Logger is the alias for QuaneTo.Core.Utils.Logger, not the library logger used
            // above.
            Logger.Instance.StoreLog(e.Exception, LogType.Error);
        }

        /// <summary>
        /// Reads the versionName of the app's own package through the PackageManager; flag 0 asks
        /// for no extra package details.
        /// </summary>
        string GetAppVersion()
        {
            return ApplicationContext.PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0).VersionName;
        }

        /// <summary>
        /// Returns a fixed identifier instead of reading the package name from the context.
        /// </summary>
        string GetAppId()
        {
            return "QuaneTo";
        }
    }
}
