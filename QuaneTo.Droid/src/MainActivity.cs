/*
 * Hosts the main screen: a side drawer menu, toolbar action buttons, a progress dialog, and a
 * bottom bar of radio buttons that picks which tab fragment fills main_activity_container.
 * Selecting a tab runs OnBottomBarCheckedChange, which records the index, sets the view model's
 * SelectedTab, recolors the bar and calls LoadTab, which maps the tab to a view model type for
 * ShowInTab. View model changes flow back the other way, with EnabledTabs and SelectedTab changes
 * checking the matching radio button. Handlers are attached in OnCreate and removed in OnDestroy,
 * except the bottom bar's, which is attached only between OnStart and OnStop.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Droid.Views;
using QuaneTo.DataAccess.Database;
using AndroidX.DrawerLayout.Widget;
using MvvmCross.Droid.FullFragging.Fragments;
using Android.Graphics.Drawables;
using Android.Graphics;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core;
using QuaneTo.Core.Services;
using QuaneTo.Core.Model;
using QuaneTo.DataAccess.Application;
using QuaneTo.DataAccess.User.Interface;
using MvvmCross.Platform;
using QuaneTo.Droid.Utils;
using Android.Graphics.Drawables.Shapes;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Sensor is only the starting orientation; OnBottomBarCheckedChange holds phones in portrait
    /// for every tab but the calendar.
    /// </summary>
    [Activity(Theme = "@style/Theme.Main", ScreenOrientation = ScreenOrientation.Sensor)]
    public class MainActivity : BasicActivity<MainViewModel>
    {
        private ProgressDialog progress;
        private DrawerLayout drawerLayout;
        /// <summary>
        /// Index of the selected tab, equal to its Tabs value; it starts at 0 before any selection.
        /// </summary>
        private int selectedTabIndex;
        /// <summary>
        /// Fragment now in the container; ShowInTab replaces it and SearchButtonClick dispatches on
        /// its type.
        /// </summary>
        private MvxFragment currentTabFragment;

        private ImageButton hamburgerButton;
        public ImageButton HamburgerButton
        {
            // Each view property finds its view once and caches it; a failed lookup returns null
            // and is retried on the next access.
            get { return hamburgerButton ?? (hamburgerButton = FindViewById<ImageButton>(Resource.Id.main_hamburgerButton)); }
        }

        private  RelativeLayout contactsFiltrsButton;
        public  RelativeLayout ContactsFiltrsButton
        {
            get { return contactsFiltrsButton ?? (contactsFiltrsButton = FindViewById<RelativeLayout>(Resource.Id.main_contactsFiltrsButton)); }
        }

        private  TextView contactsFiltrsCountTextView;
        public  TextView ContactsFiltrsCountTextView
        {
            get { return contactsFiltrsCountTextView ?? (contactsFiltrsCountTextView = FindViewById<TextView>(Resource.Id.main_contactsFiltrsCountTextView)); }
        }

        private ImageButton searchButton;
        public ImageButton SearchButton
        {
            get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.main_searchButton)); }
        }

        private RelativeLayout syncButton;
        public RelativeLayout SyncButton
        {
            get { return syncButton ?? (syncButton = FindViewById<RelativeLayout>(Resource.Id.main_syncButton)); }
        }

        private RelativeLayout barcodeButton;
        public RelativeLayout BarcodeButton
        {
            get { return barcodeButton ?? (barcodeButton = FindViewById<RelativeLayout>(Resource.Id.main_barcodeButton)); }
        }

        /// <summary>
        /// Unlike the other views, the menu list is looked up again on every access.
        /// </summary>
        private ListView MenuList { get { return FindViewById<ListView>(Resource.Id.main_menuList); } }

        private RadioGroup bottomBarRadioGroup;
        public RadioGroup BottomBarRadioGroup
        {
            get { return bottomBarRadioGroup ?? (bottomBarRadioGroup = FindViewById<RadioGroup>(Resource.Id.main_bottomBar)); }
        }

        private RadioButton chatRadioButton;
        public RadioButton ChatRadioButton
        {
            get { return chatRadioButton ?? (chatRadioButton = FindViewById<RadioButton>(Resource.Id.chat_radioButton)); }
        }

        /// <summary>
        /// View model of the current tab, loaded by ShowInTab; the contacts filter button acts on
        /// it.
        /// </summary>
        public IMvxViewModel CurrentTabViewModel { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout is set first so the lookups below and in Init find their views.
            SetContentView(Resource.Layout.main_view);
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.main_drawerLayout);
            progress = new ProgressDialog(this);
            ChatRadioButton.CheckedChange += ChatButton_CheckedChange;
            Init();
        }

        private void ChatButton_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Checking the chat button goes through BottomBarRadioGroup.Check, so the group's
            // change event, and with it OnBottomBarCheckedChange, sees the chat id the same way as
            // any other tab's.
            if (e.IsChecked)
            {
                BottomBarRadioGroup.Check(ChatRadioButton.Id);
            }
            else
            {
                ChatRadioButton.Checked = false;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Tab changes from the bar are handled only while the activity is started; an
            // EnabledTabs change before OnStart still loads a tab through the direct call in
            // CurrentViewModel_PropertyChanged.
            BottomBarRadioGroup.CheckedChange += OnBottomBarCheckedChange;
        }

        protected override void OnStop()
        {
            base.OnStop();
            BottomBarRadioGroup.CheckedChange -= OnBottomBarCheckedChange;
        }

        protected override void OnDestroy()
        {
            drawerLayout.DrawerStateChanged -= DrawerStateChanged;
            // Removes exactly the subscriptions Init added, so CurrentViewModel and its
            // ProgressModel must still be set here.
            CurrentViewModel.ProgressModel.PropertyChanged -= ProgressModel_PropertyChanged;
            CurrentViewModel.PropertyChanged -= CurrentViewModel_PropertyChanged;

            HamburgerButton.Click -= HamburgerButtonClick;
            SearchButton.Click -= SearchButtonClick;
            MenuList.ItemClick -= OnMenuItemClick;
            BarcodeButton.Click -= BarcodeButtonClick;
            ContactsFiltrsButton.Click -= ContactsFiltrsButtonClick;

            base.OnDestroy();
        }

        private void Init()
        {
            drawerLayout.DrawerStateChanged += DrawerStateChanged;
            HamburgerButton.Click += HamburgerButtonClick;
            CurrentViewModel.ProgressModel.PropertyChanged += ProgressModel_PropertyChanged;
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            SearchButton.Click += SearchButtonClick;
            MenuList.ItemClick += OnMenuItemClick;
            BarcodeButton.Click += BarcodeButtonClick;
            ContactsFiltrsButton.Click += ContactsFiltrsButtonClick;
        }

        public void ShowInTab(MvxViewModelRequest request)
        {
            // The outgoing tab's view model gets OnDestroy before the new one is loaded; view
            // models not derived from BaseViewModel are skipped.
            if (currentTabFragment != null &&
                currentTabFragment.ViewModel != null)
            {
                var viewModel = currentTabFragment.ViewModel as BaseViewModel;
                if (viewModel != null)
                {
                    viewModel.OnDestroy();
                }
            }

            var loader = Mvx.Resolve<IMvxViewModelLoader>();
            // The loader builds the view model from the request; no saved state is passed.
            CurrentTabViewModel = loader.LoadViewModel(request, null);

            // The fragment type is found by naming convention, e.g. IssuesViewModel becomes
            // QuaneTo.Droid.IssuesFragment; a view model without a matching fragment class in
            // that namespace fails here.
            var fragmentName = request.ViewModelType.Name.Replace("ViewModel", "Fragment");
            var fragmentObject = Activator.CreateInstance(Type.GetType("QuaneTo.Droid." + fragmentName));
            currentTabFragment = fragmentObject as MvxFragment;
            currentTabFragment.ViewModel = CurrentTabViewModel;
            // CommitAllowingStateLoss lets the swap go through even after the activity has saved
            // its state, accepting that the change may not be restored.
            FragmentManager.BeginTransaction()
                           .Replace(Resource.Id.main_activity_container, currentTabFragment)
                           .CommitAllowingStateLoss();
        }

        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentViewModel.EnabledTabs))
            {
                if (CurrentViewModel.EnabledTabs != null &&
                    CurrentViewModel.EnabledTabs.Any())
                {
                    // A null or empty set changes nothing; otherwise the first enabled tab is
                    // selected, and Chat always resolves to ChatRadioButton rather than the group
                    // child at its index.
                    var firstEnabledTab = CurrentViewModel.EnabledTabs.FirstOrDefault();
                    View view = (View)BottomBarRadioGroup.GetChildAt((int)firstEnabledTab);
                    if (firstEnabledTab == Tabs.Chat)
                    {
                        view = ChatRadioButton;
                    }
                    BottomBarRadioGroup.Check(view.Id);
                    // Check raises no change event when the button is already checked or the bar
                    // handler is not attached yet, so the handler is also called directly; when
                    // both run, the second call stops at the same-tab guard.
                    OnBottomBarCheckedChange(BottomBarRadioGroup, new RadioGroup.CheckedChangeEventArgs(view.Id));
                }
            }
            else if(e.PropertyName == nameof(CurrentViewModel.SelectedTab))
            {
                // Syncs the bar to a SelectedTab set from the view model; the Checked test ends
                // the round trip when the change came from the bar, since OnBottomBarCheckedChange
                // sets SelectedTab after the button is already checked.
                if (CurrentViewModel.SelectedTab != null)
                {
                    RadioButton radioButton = null;

                    if (CurrentViewModel.SelectedTab == Tabs.Chat)
                    {
                        radioButton = ChatRadioButton;
                    }
                    else
                    {
                        radioButton = BottomBarRadioGroup.GetChildAt((int)CurrentViewModel.SelectedTab) as RadioButton;
                    }

                    if (radioButton != null &&
                        !radioButton.Checked)
                    {
                        BottomBarRadioGroup.Check(radioButton.Id);
                    }
                }
            }
        }

        private void ProgressModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsShown shows or hides the dialog with the current Information text; a later
            // Information change is passed on through InformationChanged only if something has
            // subscribed to it.
            if (e.PropertyName == nameof(CurrentViewModel.ProgressModel.IsShown) &&
                progress != null)
            {
                if (CurrentViewModel.ProgressModel.IsShown)
                {
                    progress.Show(CurrentViewModel.ProgressModel.Information, null);
                }
                else
                {
                    progress.Hide();
                }
            }
            else if (e.PropertyName == nameof(CurrentViewModel.ProgressModel.Information) &&
                     progress != null)
            {
                progress.InformationChanged?.Invoke(CurrentViewModel.ProgressModel.Information);
            }
        }

        private void OnMenuItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The clicked position indexes Menu directly, so list rows must be in Menu's order; an
            // item with no Action does nothing and leaves the drawer open.
            if (CurrentViewModel != null && 
                CurrentViewModel.Menu != null &&
                CurrentViewModel.Menu[e.Position].Action != null)
            {
                if(drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                {
                    drawerLayout.CloseDrawer((int)GravityFlags.Left);
                }
                CurrentViewModel.MenuSelection.Execute(CurrentViewModel.Menu[e.Position]);
            }
        }

        private void SearchButtonClick(object sender, EventArgs e)
        {
            // Only these four tab types handle search; on any other tab the button does nothing.
            if (currentTabFragment is IssuesFragment)
            {
                (currentTabFragment as IssuesFragment).OnSearchClicked();
            }
            else if (currentTabFragment is EventsFragment)
            {
                (currentTabFragment as EventsFragment).OnSearchClicked();
            }
            else if (currentTabFragment is TemperatureFragment)
            {
                (currentTabFragment as TemperatureFragment).OnSearchClicked();
            }
            else if (currentTabFragment is ChatFragment)
            {
                (currentTabFragment as ChatFragment).OnSearchClicked();
            }
        }

        /// <summary>
        /// Acts only when the current tab's view model is a ContactsTabViewModel; otherwise the
        /// null-conditional skips the command.
        /// </summary>
        private void ContactsFiltrsButtonClick(object sender, EventArgs e)
        {
            (CurrentTabViewModel as ContactsTabViewModel)?.FilterCommand.Execute();
        }

        private void BarcodeButtonClick(object sender, EventArgs e)
        {
            // The scanner command comes from the main view model, whatever tab is shown.
            CurrentViewModel.ScannerCommand.Execute();
        }

        private void LoadTab()
        {
            // A null SelectedTab loads nothing, as does a value with no case below; each case
            // builds a parameterless request for that tab's view model.
            if (CurrentViewModel.SelectedTab != null)
            {
                switch (CurrentViewModel.SelectedTab.Value)
                {
                    case Tabs.Issues:
                        {
                            ShowInTab(CreateViewRequest(typeof(IssuesViewModel)));
                            break;
                        }
                    case Tabs.Calendar:
                        {
                            ShowInTab(CreateViewRequest(typeof(CalendarViewModel)));
                            break;
                        }
                    case Tabs.Temperature:
                        {
                            ShowInTab(CreateViewRequest(typeof(TemperatureViewModel)));
                            break;
                        }
                    case Tabs.Events:
                        {
                            ShowInTab(CreateViewRequest(typeof(EventsViewModel)));
                            break;
                        }
                    case Tabs.PurchaseOrders:
                        {
                            ShowInTab(CreateViewRequest(typeof(PurchaseOrderLandingViewModel)));
                            break;
                        }
                    case Tabs.Chat:
                        {
                            ShowInTab(CreateViewRequest(typeof(ChatViewModel)));
                            break;
                        }
                    case Tabs.Procedures:
                        {
                            ShowInTab(CreateViewRequest(typeof(ProceduresTabViewModel)));
                            break;
                        }
                    case Tabs.Contacts:
                        {
                            ShowInTab(CreateViewRequest(typeof(ContactsTabViewModel)));
                            break;
                        }
                    case Tabs.FullPlan:
                        {
                            ShowInTab(CreateViewRequest(typeof(FullPlanTabViewModel)));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// LoadTab passes no parameters, so only the second branch runs from here; a parameters
        /// object is turned into an MvxBundle of its simple properties.
        /// </summary>
        private MvxViewModelRequest CreateViewRequest(Type viewmodelType, object parametersObject = null)
        {
            if (parametersObject != null)
            {
                return new MvxViewModelRequest(viewmodelType,
                                               new MvxBundle(parametersObject.ToSimplePropertyDictionary()),
                                               null,
                                               null);
            }
            else
            {
                return new MvxViewModelRequest(viewmodelType, null, null, null);
            }
        }

        private void OnBottomBarCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            IDeviceInformation deviceInformation = Mvx.Resolve<IDeviceInformation>();
            // The keyboard is hidden on every bar change, even when the same tab is picked again.
            ActivityHelper.HideSoftKeyboard(this, null);
            RadioButton radioButton = (RadioButton)FindViewById(e.CheckedId);
            // Uses the backing field, which is filled by the time this runs because both callers
            // read BottomBarRadioGroup first. For any button but chat, its child index is the tab
            // index; chat is mapped to Tabs.Chat by id.
            int idx = bottomBarRadioGroup.IndexOfChild(radioButton);
            if (ChatRadioButton.Id == e.CheckedId)
            {
                idx = (int)Tabs.Chat;
            }

            // Example: the first selection of index 0 still proceeds because SelectedTab is null
            // even though selectedTabIndex starts at 0; picking the current tab again later
            // returns here without reloading it.
            if(selectedTabIndex == idx &&
               CurrentViewModel.SelectedTab != null)
            {
                return;
            }
            selectedTabIndex = idx;

            // On phones only the calendar may rotate, matching CalendarFragment's landscape
            // layout; every other tab is held in portrait.
            if (deviceInformation.Idiom == IdiomType.Phone)
            {
                if (selectedTabIndex == (int)Tabs.Calendar)
                {
                    RequestedOrientation = ScreenOrientation.Sensor;
                }
                else
                {
                    RequestedOrientation = ScreenOrientation.Portrait;
                }
            }

            // Setting SelectedTab raises CurrentViewModel_PropertyChanged, which finds the button
            // already checked and stops.
            CurrentViewModel.SelectedTab = (Tabs)selectedTabIndex;

            // Recolors every bar slot from the branding colors, selected or not; the chat slot is
            // drawn on ChatRadioButton.
            for (int j = 0; j < BottomBarRadioGroup.ChildCount; j++)
            {
                RadioButton button;
                if (j == (int)Tabs.Chat)
                {
                    button = ChatRadioButton;
                }
                else
                {
                    button = BottomBarRadioGroup.GetChildAt(j) as RadioButton;
                }

                if (j == selectedTabIndex)
                {
                    button.SetBackgroundColor(CurrentViewModel.Branding.TabbarSelectedColor.GetColor());
                }
                else
                {
                    button.SetBackgroundColor(CurrentViewModel.Branding.TabbarUnselectedColor.GetColor());
                }
            }
            LoadTab();
        }

        private void DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs args)
        {
            // The icon changes only once the drawer settles, not during a drag: a back arrow when
            // open, the hamburger when closed.
            if (args.NewState == DrawerLayout.StateIdle)
            {
                if (drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                {
                    HamburgerButton.SetImageResource(Resource.Drawable.arrow_back);
                }
                else
                {
                    HamburgerButton.SetImageResource(Resource.Drawable.hamburger);
                }
            }
        }

        private void HamburgerButtonClick(object sender, EventArgs e)
        {
            if (drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
            {
                drawerLayout.CloseDrawer((int)GravityFlags.Left);
            }
            else
            {
                drawerLayout.OpenDrawer((int)GravityFlags.Left);
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }
    }
}
