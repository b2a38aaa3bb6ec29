/*
 * Builds and drives a settings screen made of headed sections: organizations, display mode,
 * locations, an optional matrix scanner toggle and a biometric login toggle. LoadData starts from
 * OnCreate, reads stored settings and repositories, and assembles Content once. Taps arrive
 * through SelectionCommand or SelectedCellSettingsMessage and both go to OnCellSelectionChanged,
 * which switches organization or location, refetches data, publishes refresh messages and
 * navigates back. Fingerprint register and remove requests arrive as messenger messages that are
 * subscribed in OnResume and dropped in OnSuspend, so they are handled only while the screen is
 * resumed. ProgressModel is shown around the register, remove and selection work and hidden on
 * both success and failure.
 */
using Galnolio.MvvmCross.Core;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Plugins.Messenger;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class SettingsViewModel : ProjectBaseViewModel
    {
        private ISettingsRepository settingsRepo;
        private IOrganizationRepository organizationRepo;
        private IFingerprintService fingerprintService;
        private IFingerprintRepository fingerprintRepository;
        private IBrandingService brandingService;
        /// <summary>
        /// The three tokens are static, so every SettingsViewModel instance shares them. Each
        /// OnResume replaces them and OnSuspend releases them.
        /// </summary>
        private static MvxSubscriptionToken selectedCellOrganizationMessageToken;
        private static MvxSubscriptionToken fingerprintRegisterMessageToken;
        private static MvxSubscriptionToken fingerprintRemoveMessageToken;
        
        /// <summary>
        /// Created hidden in the constructor. IsShown is always changed through RunOnMainThread
        /// because the work that toggles it runs through RunInAsync.
        /// </summary>
        public ProgressPopupModel ProgressModel { get; set; }

        System.Collections.Generic.List<CellSettingsHeader> content;
        /// <summary>
        /// LoadData always puts the organization header at index 0, and OnCellSelectionChanged
        /// relies on that through Content[0]. The list is assigned as a whole, so SetProperty
        /// raises a change only on assignment and not when cells inside it change.
        /// </summary>
        public System.Collections.Generic.List<CellSettingsHeader> Content
        {
            get { return content; }
            set
            {
                this.SetProperty<System.Collections.Generic.List<CellSettingsHeader>>(ref content, value, "Content");
            }
        }

        string copyrightInfo;
        public string CopyRightInfo
        {
            get { return copyrightInfo; }
            set
            {
                this.SetProperty<string>(ref copyrightInfo, value, "CopyRightInfo");
            }
        }

        public string EnvironmentInfo
        {
            get
            {
                try
                {
                    ApiType selectedApi = organizationRepo.GetSelectedApi();
                    // The Ellevo API is treated as the default and shows no label. Any other API
                    // shows its enum name. If the lookup fails, the label is empty instead of the
                    // error being raised.
                    if (selectedApi != ApiType.Ellevo)
                    {
                        return selectedApi.ToString();
                    }
                    return string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        bool isMatrixScannerSettingEnabled;
        /// <summary>
        /// Read only while LoadData builds Content, so it must be set before that load for the
        /// matrix scanner section to appear.
        /// </summary>
        public bool IsMatrixScannerSettingEnabled
        {
            get { return isMatrixScannerSettingEnabled; }
            set
            {
                this.SetProperty<bool>(ref isMatrixScannerSettingEnabled, value, "IsMatrixScannerSettingEnabled");
            }
        }

        MvxCommand<object> selectionCommand;
        public MvxCommand<object> SelectionCommand
        {
            get
            {
                // Created on first access and cached. It sends a tap through the same path as
                // SelectedCellSettingsMessage.
                return selectionCommand ?? (selectionCommand = new MvxCommand<object>(cell =>
                {
                    RunInAsync(async () =>
                    {
                        await OnCellSelectionChanged(cell);
                    });
                }));
            }
        }

        public SettingsViewModel(
            ISettingsRepository settingsRepo,
            IOrganizationRepository organizationRepo,
            IFingerprintService fingerprintService,
            IFingerprintRepository fingerprintRepository,
            IBrandingService brandingService)
            : base(false)
        {
            this.settingsRepo = settingsRepo;
            this.organizationRepo = organizationRepo;
            this.fingerprintService = fingerprintService;
            this.fingerprintRepository = fingerprintRepository;
            this.brandingService = brandingService;

            IDeviceInformation _deviceInformation = MvvmCross.Platform.Mvx.Resolve<IDeviceInformation>();
            string version = _deviceInformation.ReleaseVersion + "." + _deviceInformation.BuildVersion;
            CopyRightInfo = Translate.GetText("Copyright", version);


            ProgressModel = new ProgressPopupModel(false);
            ProgressModel.Information = Translate.GetText("ProgressInformation");
        }

        public override void OnCreate()
        {
            base.OnCreate();
            
            // Runs once when the view model is created and not on resume, so the sections reflect
            // the state at creation.
            RunInAsync(LoadData);
        }

        public override void OnResume()
        {
            base.OnResume();

            // HasSubscriptionsFor reports any subscriber of the message type. The stored token is
            // released before a new one replaces it, so repeated resumes do not stack handlers
            // that would each run a selection.
            if (Messenger.HasSubscriptionsFor<SelectedCellSettingsMessage>())
            {
                Messenger.Unsubscribe<SelectedCellSettingsMessage>(selectedCellOrganizationMessageToken);
            }
            // The strong reference keeps the handler alive until OnSuspend or the next OnResume
            // unsubscribes it.
            selectedCellOrganizationMessageToken = Messenger.Subscribe<SelectedCellSettingsMessage>(message =>
            {
                RunInAsync(async () =>
                {
                    await OnCellSelectionChanged(message.Sender);
                });
            }, MvxReference.Strong);

            if (Messenger.HasSubscriptionsFor<FingerprintRegisterMessage>())
            {
                Messenger.Unsubscribe<FingerprintRegisterMessage>(fingerprintRegisterMessageToken);
            }
            fingerprintRegisterMessageToken = Messenger.Subscribe<FingerprintRegisterMessage>(message =>
            {
                RunInAsync(() =>
                {
                    OnFingerprintRegister(message.Fingerprint);
                });
            }, MvxReference.Strong);

            if (Messenger.HasSubscriptionsFor<FingerprintRemoveMessage>())
            {
                Messenger.Unsubscribe<FingerprintRemoveMessage>(fingerprintRemoveMessageToken);
            }
            fingerprintRemoveMessageToken = Messenger.Subscribe<FingerprintRemoveMessage>(message =>
            {
                RunInAsync(() =>
                {
                    OnFingerprintRemove();
                });
            }, MvxReference.Strong);
        }

        public override void OnSuspend()
        {
            // Releases all three subscriptions, so messages published while suspended reach no
            // handler of this view model.
            if (Messenger.HasSubscriptionsFor<SelectedCellSettingsMessage>())
            {
                Messenger.Unsubscribe<SelectedCellSettingsMessage>(selectedCellOrganizationMessageToken);
            }

            if (Messenger.HasSubscriptionsFor<FingerprintRegisterMessage>())
            {
                Messenger.Unsubscribe<FingerprintRegisterMessage>(fingerprintRegisterMessageToken);
            }

            if (Messenger.HasSubscriptionsFor<FingerprintRemoveMessage>())
            {
                Messenger.Unsubscribe<FingerprintRemoveMessage>(fingerprintRemoveMessageToken);
            }

            base.OnSuspend();
        }

        private async void OnFingerprintRegister(Fingerprint fingerprint)
        {
            try
            {
                RunOnMainThread(() =>
                {
                    ProgressModel.IsShown = true;
                });

                // The app version from the base class is sent along with the fingerprint.
                await fingerprintRepository.Register(fingerprint, GetAppVersion());

                RunOnMainThread(() =>
                {
                    ProgressModel.IsShown = false;
                });
            }
            catch (Exception e)
            {
                RunOnMainThread(() =>
                {
                    ProgressModel.IsShown = false;
                });

                Notificator.ShowAlert(Translate.GetText("RegisterFingerprintError"));

                // LoadData appends the biometric header last, so its toggle is the first cell of
                // the last header. On failure that toggle is unchecked again. If there is no
                // biometric section, the type test fails and nothing changes.
                var settingsContent = Content?.LastOrDefault()?.Content?.FirstOrDefault();
                if (settingsContent is CellEnableFingerprint cell)
                {
                    cell.IsSelected = false;
                }

                ExceptionHandler(e);
            }
        }

        private void OnFingerprintRemove()
        {
            RunOnMainThread(() =>
            {
                ProgressModel.IsShown = true;
            });

            // The hide below sits outside the try, so progress closes after both success and a
            // logged failure.
            try
            {
                fingerprintRepository.Remove();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }

            RunOnMainThread(() =>
            {
                ProgressModel.IsShown = false;
            });
        }

        private void OnDisplayModeChange(DisplayMode displayMode)
        {
            try
            {
                // State.TradeItemElements is reset before the new mode is saved and
                // RefreshDataMessage is published. The screen then closes through OnBack.
                State.TradeItemElements = null;
                // Stores the enum as its integer text, so a mode of value 1 is saved as "1", and
                // LoadData reads it back with int.Parse.
                settingsRepo.SaveSettings(SettingsKeys.DisplayMode.ToString(), ((int)displayMode).ToString());
                Messenger.Publish(new RefreshDataMessage(this));
                OnBack();
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        private async Task OnCellSelectionChanged(object cell)
        {
            // Progress shows for every tapped cell, including types that match neither branch.
            // Each branch catches its own errors so that the hide at the end can run.
            RunOnMainThread(() =>
            {
                ProgressModel.IsShown = true;
            });

            if (cell is CellOrganization)
            {
                // selectedIndex keeps the previously selected organization so a failed switch can
                // restore it. hasOrgChanged records whether the server call succeeded, which
                // decides the recovery path.
                int? selectedIndex = null;
                bool hasOrgChanged = false;

                try
                {
                    // Cast fails if header 0 holds any non-organization cell. That error, or a
                    // null Content, is logged and selectedIndex stays null. Example: with
                    // organizations A, B and C and B selected, selectedIndex becomes 1.
                    var cellOrgs = Content[0].Content.Cast<CellOrganization>()?.ToList();
                    if (cellOrgs != null && cellOrgs.Any())
                    {
                        var selectedCell = cellOrgs.FirstOrDefault(x => x.Selected);
                        if (selectedCell != null)
                        {
                            selectedIndex = cellOrgs.IndexOf(selectedCell);
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler(e);
                }

                try
                {
                    CellOrganization organizationCell = cell as CellOrganization;
                    // Tapping the organization that is already selected skips the switch, but the
                    // refetch, refresh messages and branding below still run.
                    if (!organizationCell.Selected)
                    {
                        foreach (CellOrganization og in Content[0].Content)
                        {
                            og.Selected = false;
                        }

                        organizationCell.Selected = true;

                        // The selection flags were changed before this call. If it throws, the
                        // catch block resets them from selectedIndex.
                        await organizationRepo.ChangeOrganization(organizationCell.Item.OrganisationId, GetAppVersion());
                        hasOrgChanged = true;
                        State.ClearAll();
                          
                        // Read before the new id is saved below, so it still holds the previous
                        // organization. This order lets the device leave the old topic before
                        // joining the new one.
                        string currentOrgId = settingsRepo.GetSettingsValue(SettingsKeys.SelectedOrganizationId.ToString());
                        pushNotificationService.UnsubscribeFromOrganisationTopic(currentOrgId);
                        pushNotificationService.SubscribeToOrganisationTopic(organizationCell.Item.OrganisationId.ToString());

                        State.TradeItemElements = null;

                        settingsRepo.SaveSettings(
                            SettingsKeys.SelectedOrganizationId.ToString(), 
                            (cell as CellOrganization).Item.OrganisationId.ToString());
                        settingsRepo.SaveSettings(
                            SettingsKeys.SelectedOrganizationName.ToString(), 
                            (cell as CellOrganization).Item.OrganisationName);
                    }


                    // Sets the shared static flag before FetchAllData. The recovery path below
                    // sets it too.
                    ProjectBaseViewModel.checkWarehouseSettings = true;
                    await FetchAllData(false);

                    Messenger.Publish(new RefreshDataMessage(this));
                    Messenger.Publish(new RefreshCalendarDataMessage(this));

                    RunOnMainThread(() =>
                    {
                        // Runs on the main thread with OnBack as the callback. With
                        // brandingService null nothing runs, including the navigation back.
                        brandingService?.SetBranding((cell as CellOrganization).Item.OrganisationName, null, OnBack);
                    });
                }
                catch (Exception e)
                {
                    ExceptionHandler(e);
                    // After a 500 ms pause, if the server switch failed, all flags are cleared and
                    // the cell at selectedIndex is selected again, for example B at index 1. If
                    // none was selected before, none stays selected.
                    await Task.Delay(500);
                    if (!hasOrgChanged)
                    {
                        foreach (CellOrganization og in Content[0].Content)
                        {
                            og.Selected = false;
                        }
                        if (selectedIndex.HasValue)
                        {
                            (Content[0].Content[selectedIndex.Value] as CellOrganization).Selected = true;
                        }
                    }
                    else
                    {
                        // The switch reached the server but a later step failed. Data is not
                        // fetched again here, but the flag, refresh messages and branding still
                        // bring the screen in line with the new organization.
                        ProjectBaseViewModel.checkWarehouseSettings = true;
                        Messenger.Publish(new RefreshDataMessage(this));
                        Messenger.Publish(new RefreshCalendarDataMessage(this));
                        RunOnMainThread(() =>
                        {
                            brandingService?.SetBranding((cell as CellOrganization).Item.OrganisationName, null, OnBack);
                        });
                    }

                    
                }
            }
            else if (cell is CellWarehouse)
            {
                try
                {
                    CellWarehouse cellWarehouse = cell as CellWarehouse;
                    // Tapping the location that is already selected only shows and hides the
                    // progress popup.
                    if (!cellWarehouse.Selected)
                    {
                        // The location section is the header that holds the tapped cell.
                        foreach (CellWarehouse w in Content.First(h => h.Content.Contains(cellWarehouse)).Content)
                        {
                            w.Selected = false;
                        }

                        cellWarehouse.Selected = true;
                        // The new location is stored before FetchAllData, so the fetch runs after
                        // the change.
                        dataRepository.SetWarehouse(cellWarehouse.Item);

                        await FetchAllData(false);

                        Messenger.Publish(new RefreshDataMessage(this));

                        OnBack();
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler(e);
                }
            }

            RunOnMainThread(() =>
            {
                ProgressModel.IsShown = false;
            });
        }

        private async Task LoadData()
        {
            try
            {
                string displayModeStr = settingsRepo.GetSettingsValue(SettingsKeys.DisplayMode.ToString());
                // A missing setting gives mode 0. A non-numeric value makes int.Parse throw, the
                // outer catch logs it, and Content is left unset.
                DisplayMode mode = (DisplayMode)(string.IsNullOrEmpty(displayModeStr) ? 0 : int.Parse(displayModeStr));

                // Cells are cast to object because CellSettingsHeader takes a list of object rows.
                var organizations = (await organizationRepo.GetOrganizations()).Select(x => new CellOrganization(x)).Cast<object>().ToList();
                var displayModeContent = new System.Collections.Generic.List<object>
                {
                    new CellDisplayMode(OnDisplayModeChange, mode)
                };

                var content = new System.Collections.Generic.List<CellSettingsHeader>
                {
                    new CellSettingsHeader(Translate.GetText("Organization"), "organization_icon", organizations)
                };


                // The display mode section is added when there is no tab data, when tabsvalue or
                // its Tabs list is null, or when the tabs include sales, purchase or production
                // orders. A Tabs list that is empty or holds only other tabs leaves the section
                // out.
                var tabs = await dataRepository.GetTabs();
                if (tabs != null)
                {
                    var tabsvalue = tabs.GetValue<TabsValue>();
                    if (tabsvalue != null && tabsvalue.Tabs != null && tabsvalue.Tabs.Any() &&
                        (tabsvalue.Tabs.Contains(Tabs.SalesOrders) || 
                         tabsvalue.Tabs.Contains(Tabs.PurchaseOrders) || 
                         tabsvalue.Tabs.Contains(Tabs.ProductionOrders)))
                    {
                        content.Add(new CellSettingsHeader(Translate.GetText("DisplayMode"), "display_icon", displayModeContent));
                    }
                    else if (tabsvalue == null || tabsvalue.Tabs == null)
                    {
                        content.Add(new CellSettingsHeader(Translate.GetText("DisplayMode"), "display_icon", displayModeContent));
                    }
                }
                else
                {
                    content.Add(new CellSettingsHeader(Translate.GetText("DisplayMode"), "display_icon", displayModeContent));
                }


                var warehouse = await dataRepository.GetWarehouses();
                // The location section appears only when at least one warehouse exists. The lookup
                // id is parsed from the stored SelectedOrganizationId setting. long.Parse throws
                // on a missing value, which aborts the whole load through the outer catch.
                if (warehouse != null && warehouse.Any())
                {
                    var cellWarehouses = warehouse.Select(x => new CellWarehouse(x)).ToList();
                    var selectedWarehouseId = long.Parse(settingsRepo.GetSettingsValue(SettingsKeys.SelectedOrganizationId.ToString()));
                    var selectedWarehouse = dataRepository.GetWarehouse(selectedWarehouseId);
                    if (selectedWarehouse != null)
                    {
                        // Cells are matched by ExternalId, so only a cell whose ExternalId equals
                        // that of the looked-up warehouse is marked selected.
                        var first = cellWarehouses.FirstOrDefault(x => x.Item.ExternalId == selectedWarehouse.ExternalId);
                        if (first != null)
                        {
                            first.Selected = true;
                        }
                    }
                    content.Add(new CellSettingsHeader(Translate.GetText("SettingsLocation"), "warehouse",
                        cellWarehouses.Cast<object>().ToList()));
                }

                // The matrix scanner section reuses the display icon.
                if (isMatrixScannerSettingEnabled)
                {
                    var matrixscannerContent = new System.Collections.Generic.List<object>()
                    {
                        new CellEnableMatrixScanner()
                    };
                    content.Add(new CellSettingsHeader(Translate.GetText("MatrixScanner"), "display_icon", matrixscannerContent));
                }

                var fingerprintResult = fingerprintService.IsAvailable();
                // Biometry type None adds no section. A fingerprint is labelled Touch ID on iOS
                // and fingerprint elsewhere, and a face is labelled Face ID. The toggle starts
                // from IsRegistered. This header must stay last because OnFingerprintRegister
                // looks for it there.
                if (fingerprintResult.Result != BiometryType.None)
                {
                    var isRegistered = fingerprintRepository.IsRegistered();
                    if (fingerprintResult.Result == BiometryType.Fingerprint)
                    {
                        if (deviceInfo.Platform == PlatformType.IOS)
                        {
                            var fingerprintContent = new System.Collections.Generic.List<object>()
                            {
                                new CellEnableFingerprint(isRegistered, Translate.GetText("EnableTouchIdToLogin"))
                            };

                            content.Add(new CellSettingsHeader(Translate.GetText("LoginViaTouchId"), "fingerprint_icon",
                                fingerprintContent));
                        }
                        else
                        {
                            var fingerprintContent = new System.Collections.Generic.List<object>()
                            {
                                new CellEnableFingerprint(isRegistered, Translate.GetText("EnableFingerprintToLogin"))
                            };

                            content.Add(new CellSettingsHeader(Translate.GetText("LoginViaFingerprint"), "fingerprint_icon",
                                fingerprintContent));
                        }
                    }
                    else if (fingerprintResult.Result == BiometryType.Face)
                    {
                        var fingerprintContent = new System.Collections.Generic.List<object>()
                        {
                            new CellEnableFingerprint(isRegistered, Translate.GetText("EnableFaceIdToLogin"))
                        };

                        content.Add(new CellSettingsHeader(Translate.GetText("LoginViaFaceId"), "face_id_grey",
                            fingerprintContent));
                    }
                }

                // Content is assigned once at the end, so a failure at any earlier step leaves the
                // previous Content in place. On the first load that is null, and no sections show.
                Content = content;
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }
        
    }
}
