/*
 * Drives the login screen, offering a domain sign-in through OnAzureLogin and a biometric sign-in
 * that replays a stored Fingerprint record against the server. Both paths end the same way: they
 * load user info, call FetchAllData(true) and then go through ShowMainView, which navigates to
 * MainViewModel only once organisation access is confirmed. OnResume subscribes to ChangeApiModel
 * so EnvironmentInfo follows the selected API, and on Android it starts the biometric prompt;
 * OnSuspend undoes both. InitFingerprintLogin must run before any Authenticate call because it
 * starts the service and sets the biometric flags. ProgressModel.IsShown is shared by every path
 * and is switched on and off around each awaited step.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using Cheesebaron.MvxPlugins.Connectivity;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Core.Attributes;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;
using Newtonsoft.Json;

namespace QuaneTo.Core
{
    public class LoginViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Started in InitFingerprintLogin, and stopped in OnSuspend and StopFingerprint.
        /// </summary>
        private IFingerprintService fingerprintService;

        private bool isBiometric;
        private bool isFaceId;
        /// <summary>
        /// IsFingerprintValid and IsFingerprintInvalid are both cleared before each attempt, and
        /// OnFingerprintLogin(bool) then sets exactly one of them.
        /// </summary>
        private bool isFingerprintValid;
        private bool isFingerprintInvalid;
        private string errorMessage;
        private string copyrightInfo;
        private bool isBlocked;

        private MvxCommand domainLoginCommand;
        private MvxCommand loginViaFingerprintCommand;
        private MvxCommand updateCommand;


        /// <summary>
        /// Set true by the LoginByAzure progress callback and set false again at the end of
        /// OnAzureLogin.
        /// </summary>
        [MvxPropertyInstance]
        public bool IsDataLoading { get; set; }

        [MvxPropertyInstance]
        public bool IsBiometric
        {
            get => isBiometric;
            set => SetProperty(ref isBiometric, value);
        }

        [MvxPropertyInstance]
        public bool IsFaceId
        {
            get => isFaceId;
            set => SetProperty(ref isFaceId, value);
        }

        [MvxPropertyInstance]
        public bool IsFingerprintValid
        {
            get => isFingerprintValid;
            set => SetProperty(ref isFingerprintValid, value);
        }

        [MvxPropertyInstance]
        public bool IsFingerprintInvalid
        {
            get => isFingerprintInvalid;
            set => SetProperty(ref isFingerprintInvalid, value);
        }

        [MvxPropertyInstance]
        public string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }

        [MvxPropertyInstance]
        public string CopyRightInfo
        {
            get => copyrightInfo;
            set => SetProperty(ref copyrightInfo, value);
        }


        [MvxPropertyInstance]
        public string EnvironmentInfo
        {
            // Computed on each read rather than stored, and it is empty for a Production API.
            // OnPropertyChanged raises its change notification when ChangeApiModel.SelectedApi
            // changes.
            get
            {
                if (ChangeApiModel.SelectedApi.Type != ApiType.Production)
                {
                    return ChangeApiModel.SelectedApi.ToString();
                }

                return string.Empty;
            }
        }


        public ProgressPopupModel ProgressModel { get; set; }

        public ChangeApiPopupModel ChangeApiModel { get; set; }

        [MvxPropertyInstance]
        public bool IsBlocked
        {
            get => isBlocked;
            set => SetProperty(ref isBlocked, value);
        }

        public MvxCommand DomainLoginCommand
        {
            get
            {
                // Created once and then reused, and it runs OnAzureLogin through RunInAsync.
                return domainLoginCommand ?? (domainLoginCommand =
                    new MvxCommand(() => RunInAsync(OnAzureLogin)));
            }
        }

        public MvxCommand LoginViaFingerprintCommand
        {
            get
            {
                return loginViaFingerprintCommand ?? (loginViaFingerprintCommand = new MvxCommand(() =>
                {
                    // This has to run first because it starts the service and decides IsBiometric,
                    // so Authenticate is only called when biometrics are available and registered.
                    InitFingerprintLogin();
                    if (IsBiometric)
                    {
                        fingerprintService.Authenticate(OnFingerprintLogin);
                    }
                }));
            }
        }

        public MvxCommand UpdateCommand
        {
            get
            {
                return updateCommand ?? (updateCommand = new MvxCommand(() =>
                {
                    // Chooses the store page by platform, and any platform other than Droid gets
                    // the second page.
                    if (deviceInfo.Platform == PlatformType.Droid)
                    {
                        WebBrowser.ShowWebPage("https://play.google.com/store/apps/details?id=com.example.hmsapp");
                    }
                    else
                    {
                        WebBrowser.ShowWebPage("https://itunes.apple.com/app/hms-app/id0000000000?mt=8");
                    }
                }));
            }
        }

        #region Init and Suspend Methods

        public LoginViewModel() : base(false)
        {
            var deviceInformation = Mvx.Resolve<IDeviceInformation>();
            fingerprintService = Mvx.Resolve<IFingerprintService>();

            var releaseVersion = $"{deviceInformation.ReleaseVersion}.{deviceInformation.BuildVersion}";
            CopyRightInfo = Translate.GetText("Copyright", releaseVersion);

            ProgressModel = new ProgressPopupModel(false);
            ProgressModel.Information = Translate.GetText("ProgressInformation");



            ChangeApiModel = new ChangeApiPopupModel();
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and errors go to ExceptionHandler. A
        /// blocked screen skips the minimal-version check.
        /// </summary>
        public async void Init(bool blocked = false)
        {
            try
            {
                IsBlocked = blocked;
                if (!blocked)
                {
                    await CheckMinimalVersion();
                }
                
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Each resume adds this handler and OnSuspend removes it, so the pair stays balanced
            // across suspend and resume.
            ChangeApiModel.PropertyChanged += OnPropertyChanged;

            InitFingerprintLogin();
            // On Droid the prompt starts on resume; other platforms wait for
            // LoginViaFingerprintCommand.
            if (deviceInfo.Platform == PlatformType.Droid && IsBiometric)
            {
                fingerprintService.Authenticate(OnFingerprintLogin);
            }
        }

        public override void OnSuspend()
        {
            if (ChangeApiModel != null)
            {
                ChangeApiModel.PropertyChanged -= OnPropertyChanged;
            }

            fingerprintService.Stop();
            base.OnSuspend();
        }

        #endregion

        #region FingerPrint Methods

        private void InitFingerprintLogin()
        {
            try
            {
                IsFingerprintValid = false;
                IsFingerprintInvalid = false;

                var fingerprintResult = fingerprintService.Start();
                var isFingerprintRegister = Mvx.Resolve<IFingerprintRepository>().IsRegistered();

                // Biometrics are offered only when the device reports a biometry type and a record
                // is registered. For example, Face with a registered record sets IsBiometric and
                // IsFaceId to true, while Fingerprint without a record sets both to false.
                if (fingerprintResult.Result == BiometryType.Fingerprint && isFingerprintRegister)
                {
                    IsFingerprintValid = false;
                    IsFingerprintInvalid = false;
                    IsBiometric = true;
                    IsFaceId = false;
                }
                else if (fingerprintResult.Result == BiometryType.Face && isFingerprintRegister)
                {
                    IsFingerprintValid = false;
                    IsFingerprintInvalid = false;
                    IsBiometric = true;
                    IsFaceId = true;
                }
                else
                {
                    IsBiometric = false;
                    IsFaceId = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Callback for Authenticate. A true result only means the local check passed, and the
        /// stored record is then used for the server login through the Fingerprint overload.
        /// </summary>
        private void OnFingerprintLogin(bool result)
        {
            try
            {
                SessionExpireHelper.ReleaseHandler();
                if (result)
                {
                    IsFingerprintValid = true;
                    IsFingerprintInvalid = false;

                    // If no record is stored, nothing further happens and the valid flag stays
                    // set.
                    var fingerprint = Mvx.Resolve<IFingerprintRepository>().Get();
                    if (fingerprint != null)
                    {
                        OnFingerprintLogin(fingerprint);
                    }
                }
                else
                {
                    IsFingerprintValid = false;
                    IsFingerprintInvalid = true;
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// This is async void. A rejected login and an exception both show FingerprintExpired and
        /// call StopFingerprint, so the stored record is removed and the biometric flags are
        /// cleared.
        /// </summary>
        private async void OnFingerprintLogin(Fingerprint fingerprint)
        {
            try
            {
                ProgressModel.IsShown = true;
                Logger.Instance.UpdateEnvironment();
                var succeed = await Mvx.Resolve<IFingerprintRepository>().LoginViaFingerprint(fingerprint);
                // Progress is hidden here because OnFingerprintLoginSucceed shows it again for its
                // own steps.
                ProgressModel.IsShown = false;
                if (succeed)
                {
                    await OnFingerprintLoginSucceed(fingerprint);
                }
                else
                {
                    Notificator.ShowAlert(Translate.GetText("FingerprintExpired"));

                    StopFingerprint();
                }

            }
            catch (Exception ex)
            {
                ProgressModel.IsShown = false;
                Notificator.ShowAlert(Translate.GetText("FingerprintExpired"));
                StopFingerprint();

                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Loads user info for the record's UserId, fetches all data and navigates. If the error
        /// message contains "401", only ErrorMessage is set and the user is not logged out; any
        /// other error logs out. The catch does not rethrow, so progress is hidden in both cases.
        /// </summary>
        private async Task OnFingerprintLoginSucceed(Fingerprint fingerprint)
        {
            ProgressModel.IsShown = true;
            try
            {
                InitServices();
                await Mvx.Resolve<IUserRepository>().GetUserInfo(GetAppVersion(), fingerprint.UserId);
                
                // Set before FetchAllData(true), in the same order OnAzureLogin uses.
                checkWarehouseSettings = true;
                await FetchAllData(true);

                ShowMainView();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("401"))
                {
                    LoggerInstance.Info("Login via fingerprint invalid\n" + ex.ToString());
                    ErrorMessage = Translate.GetText("InvalidLogin");
                }
                else
                {
                    Logout();
                    ExceptionHandler(ex);
                }
            }

            ProgressModel.IsShown = false;
        }

        /// <summary>
        /// Removes the stored record, resets all four biometric flags and stops the service.
        /// </summary>
        private void StopFingerprint()
        {
            Mvx.Resolve<IFingerprintRepository>().Remove();

            IsBiometric = false;
            IsFaceId = false;
            IsFingerprintValid = false;
            IsFingerprintInvalid = false;

            fingerprintService.Stop();
        }

        #endregion

        #region Login Methods

        /// <summary>
        /// Resets the error and shows progress, then runs CheckAuth0Status and LoginByAzure. After
        /// that it loads user info, fetches data, subscribes to push topics and applies branding,
        /// which leads on to navigation.
        /// </summary>
        public async Task OnAzureLogin()
        {
            try
            {
                SessionExpireHelper.ReleaseHandler();
                ErrorMessage = string.Empty;
                ProgressModel.IsShown = true;
                InitServices();

                var userRepository = Mvx.Resolve<IUserRepository>();
                var deviceInformation = Mvx.Resolve<IDeviceInformation>();
                var authComponent = Mvx.Resolve<IAuthComponent>();

                await userRepository.CheckAuth0Status();

                var possibleDemoRegister = await userRepository.LoginByAzure(
                    authComponent,
                    deviceInformation.ID,
                    null,
                    GetAppVersion(),
                    () =>
                    {
                        ProgressModel.IsShown = true;
                        IsDataLoading = true;
                    },
                    true,
                    true); 

                // After a successful domain sign-in, any offered biometric login is removed along
                // with its stored record.
                if (IsBiometric || IsFaceId)
                {
                    StopFingerprint();
                }

                // A false result means GetUserInfo has already logged out and shown an alert, so
                // nothing more runs.
                if (await GetUserInfo(possibleDemoRegister))
                {
                    checkWarehouseSettings = true;
                    await FetchAllData(true);
                    OnSubsribeNotifications();
                    // ShowMainView is passed as the branding completion action, so navigation
                    // follows branding instead of running here.
                    SetBranding(ShowMainView);
                }
            }
            catch (TaskCanceledException ex)
            {
                // Cancellation and HTTP failures show CanNotLogin without logging out, while an
                // AuthException is only logged.
                LoggerInstance.Warning(ex.ToString());
                Logger.Instance.SendLog(ex, LogType.Warning);
                Notificator.ShowAlert(Translate.GetText("CanNotLogin"));
            }
            catch (HttpRequestException ex)
            {
                LoggerInstance.Warning(ex.ToString());
                Logger.Instance.SendLog(ex, LogType.Warning);
                Notificator.ShowAlert(Translate.GetText("CanNotLogin"));
            }
            catch (AuthException ex)
            {
                Logger.Instance.SendLog(ex, LogType.Warning);
            }
            catch (Exception ex)
            {
                // Any other failure logs out first. A message containing "404" or "401" shows
                // UserNotExist, hides progress itself and returns early.
                Logout();

                if (ex.Message.Contains("404") ||
                    ex.Message.Contains("401"))
                {
                    Notificator.ShowAlert(Translate.GetText("UserNotExist"));

                    LoggerInstance.Error(ex.ToString());
                    Logger.Instance.SendLog(ex, LogType.Error);
                    ProgressModel.IsShown = false;
                    return;
                }

                ExceptionHandler(ex);
            }

            // Reached after success and after every catch except the 404/401 branch.
            IsDataLoading = false;
            ProgressModel.IsShown = false;
        }

        /// <summary>
        /// Returns true when user info loads or a demo registration succeeds, and false after
        /// logging out and alerting. For example, a 401 with possibleDemoRegister false takes the
        /// else branch and shows CanNotLogin.
        /// </summary>
        private async Task<bool> GetUserInfo(bool possibleDemoRegister)
        {
            try
            {
                await Mvx.Resolve<IUserRepository>().GetUserInfo(GetAppVersion(), null);
            }
            catch (Exception ex)
            {
                // A 401 from GetUserInfo means the account is not known yet, so a demo user is
                // registered when the sign-in marked a possible demo registration. Only if that
                // also fails is the user logged out and told the account is deactivated.
                if (ex.Message.Contains("401") && possibleDemoRegister)
                {
                    try
                    {
                        await userRepository.RegisterDemoUser(GetAppVersion(), true);
                    }
                    catch (Exception exRegisterUser)
                    {
                        ProgressModel.IsShown = false;
                        Logout();
                        Notificator.ShowAlert(Translate.GetText("UserDeactivated"));

                        LoggerInstance.Error(exRegisterUser.ToString());
                        return false;
                    }
                }
                else
                {
                    Logger.Instance.SendLog(ex, LogType.Error);

                    Logout();
                    Notificator.ShowAlert(Translate.GetText("CanNotLogin"));
                    return false;
                }
            }
            return true;
        }

        #endregion

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a SelectedApi change refreshes EnvironmentInfo, and other properties are
            // ignored.
            if (e.PropertyName == nameof(ChangeApiPopupModel.SelectedApi))
            {
                RaisePropertyChanged(() => EnvironmentInfo);
            }
        }

        private void SetBranding(Action actionAfterBrandingFinish)
        {
            try
            {
                // The organisation name is read from settings before the switch, and the branding
                // call with its completion action runs on the main thread.
                var organisationName = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationName.ToString());
                var brandingService = Mvx.Resolve<IBrandingService>();

                RunOnMainThread(() =>
                {
                    brandingService?.SetBranding(organisationName, null, actionAfterBrandingFinish);
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        private void OnSubsribeNotifications()
        {
            // The names are used as they stand: OrganizationType holds the OrganizationId setting
            // and MyOrganizationId holds the UserId setting, and these are the values the two
            // topic subscriptions receive.
            var OrganizationType = settingsRepository.GetSettingsValue(SettingsKeys.OrganizationId.ToString());
            var MyOrganizationId = settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString());

            // Detaches the environment handler before navigation, the same handler OnSuspend also
            // removes.
            ChangeApiModel.PropertyChanged -= OnPropertyChanged;

            pushNotificationService.SubscribeToOrganisationTopic(OrganizationType);
            pushNotificationService.SubscribeToUserTopic(MyOrganizationId);
        }

        /// <summary>
        /// This is async void. Navigation happens only once access is known: a non-empty
        /// organisation list grants it, and a null or empty list leaves the user on this screen
        /// with no message. A failed fetch goes to ExceptionHandler.

        /// </summary>
        private async void ShowMainView()
        {
            try
            {
                // Once access is granted it stays cached, so later calls skip the organisation
                // fetch.
                if (!isAccessToMobileApplication)
                {
                    var organizations = await organizationRepository.GetOrganizations();

                    if (organizations != null && organizations.Any())
                    {
                        isAccessToMobileApplication = true;
                    }
                }

                if (isAccessToMobileApplication)
                {
                    GalnolioShowViewModel(typeof(MainViewModel), new ViewModelParameter<string>(Constants.MainViewParametersValue));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }


        public void ShowEnvironmentPopup()
        {
            // Syncs the popup with the repository's selected API before showing it. While
            // OnResume's handler is attached, changing SelectedApi refreshes EnvironmentInfo.
            var selectedApi = userRepository.GetSelectedApi();
            ChangeApiModel.ChangeSelectedApi(selectedApi);
            ChangeApiModel.IsShown = true;
        }
    }
}
