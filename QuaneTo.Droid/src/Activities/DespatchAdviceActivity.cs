/*
 * Runs the portrait despatch advice list screen on top of its DespatchAdviceViewModel. The search
 * and sort panels each toggle from their own button and keep a separate visibility flag, so both
 * can be open at once. The search panel also follows the view model's IsSearchOpen notifications.
 * Tapping the All or Today tab sends a PurchaseOrderFilterType to SelectFilterCommand. The tab
 * colours and underlines change only when the view model raises SelectedFilterType. The underlines
 * get their rounded, branded background once in OnCreate.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core.BaseView;
using MvvmCross.Core.ViewModels;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace QuaneTo.Droid.Activities
{
    [Activity(Label = "DespatchAdviceActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DespatchAdviceActivity : BasicActivity<DespatchAdviceViewModel>
    {
        /// <summary>
        /// Each flag tracks whether its own layout is visible. Search and sort are independent, so
        /// opening one does not close the other.
        /// </summary>
        private bool isSearchShown;
        private bool isSortShown;

        private ImageButton scanButton;
        private ImageButton searchButton;
        private View searchLayout;
        private ImageButton sortButton;
        private View sortLayout;
        private View filterLayout;
        private SearchEditText searchEditText;
        private RelativeLayout allContainer;
        private TextView allTextView;
        private View allView;
        private RelativeLayout todayContainer;
        private TextView todayTextView;
        private View todayView;
        private SelectedCategoryRecyclerView searchFilterRecyclerView;

        /// <summary>
        /// Each accessor looks its view up on first use and caches it. A null result is stored as
        /// null and looked up again on the next access, so these only work after SetContentView.
        /// </summary>
        private ImageButton ScanButton { get { return scanButton ?? (scanButton = FindViewById<ImageButton>(Resource.Id.despatchAdvice_scanButton)); } }
        private ImageButton SearchButton { get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.despatchAdvice_searchButton)); } }
        private View SearchLayout { get { return searchLayout ?? (searchLayout = FindViewById(Resource.Id.despatchAdvice_searchLayout)); } }
        private ImageButton SortButton { get { return sortButton ?? (sortButton = FindViewById<ImageButton>(Resource.Id.despatchAdvice_sortButton)); } }
        private View SortLayout { get { return sortLayout ?? (sortLayout = FindViewById(Resource.Id.despatchAdvice_sortLayout)); } }
        private View FilterLayout { get { return filterLayout ?? (filterLayout = FindViewById(Resource.Id.despatchAdvice_filterLayout)); } }
        private SearchEditText SearchEditText { get { return searchEditText ?? (searchEditText = FindViewById<SearchEditText>(Resource.Id.search_editText)); } }
        private RelativeLayout AllContainer { get { return allContainer ?? (allContainer = FindViewById<RelativeLayout>(Resource.Id.all_container)); } }
        private TextView AllTextView { get { return allTextView ?? (allTextView = FindViewById<TextView>(Resource.Id.all_textView)); } }
        private View AllView { get { return allView ?? (allView = FindViewById(Resource.Id.all_view)); } }
        private RelativeLayout TodayContainer { get { return todayContainer ?? (todayContainer = FindViewById<RelativeLayout>(Resource.Id.today_container)); } }
        private TextView TodayTextView { get { return todayTextView ?? (todayTextView = FindViewById<TextView>(Resource.Id.today_textView)); } }
        private View TodayView { get { return todayView ?? (todayView = FindViewById(Resource.Id.today_view)); } }
        private SelectedCategoryRecyclerView SearchFilterRecyclerView { get { return searchFilterRecyclerView ?? (searchFilterRecyclerView = FindViewById<SelectedCategoryRecyclerView>(Resource.Id.selectedFilters_recyclerView)); } }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.DespatchAdviceActivity);
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            // Handlers are attached after SetContentView, because the accessors need the inflated
            // layout to find their views.
            SearchButton.Click += SearchButton_Click;
            SortButton.Click += SortButton_Click;
            AllContainer.Click += AllContainer_Click;
            TodayContainer.Click += TodayContainer_Click;
            // Set once, right after the layout is inflated and before the view model's data is
            // shown.
            SearchFilterRecyclerView.MaxItemRows = 2;

            // Both underlines get TabbarSelectedColor with the top corners rounded by 60 pixels
            // and the bottom square. Tab switches later only change their Visibility.
            SetViewRadii(AllView, CurrentViewModel.Branding.TabbarSelectedColor.GetColor(), 60, 60, 0, 0);
            SetViewRadii(TodayView, CurrentViewModel.Branding.TabbarSelectedColor.GetColor(), 60, 60, 0, 0);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the four click handlers attached in OnCreate.
            SearchButton.Click -= SearchButton_Click;
            SortButton.Click -= SortButton_Click;
            AllContainer.Click -= AllContainer_Click;
            TodayContainer.Click -= TodayContainer_Click;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // Reads the flag before flipping it: a shown panel is hidden and the keyboard
            // dismissed, and a hidden one is shown with focus in the search box.
            if (isSearchShown)
            {
                SearchLayout.Visibility = ViewStates.Gone;
                ActivityHelper.HideSoftKeyboard(this);
            }
            else
            {
                SearchLayout.Visibility = ViewStates.Visible;
                SearchEditText.RequestFocus();
            }

            isSearchShown = !isSearchShown;
        }

        private void SortButton_Click(object sender, EventArgs e)
        {
            // Opening the sort panel requests no focus, but closing it still dismisses the soft
            // keyboard, which may have been raised by the search box.
            if (isSortShown)
            {
                SortLayout.Visibility = ViewStates.Gone;
                ActivityHelper.HideSoftKeyboard(this);
            }
            else
            {
                SortLayout.Visibility = ViewStates.Visible;
            }

            isSortShown = !isSortShown;
        }

        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSearchOpen")
            {
                // Changes the search panel only when the view model's state differs from
                // isSearchShown, so repeated notifications leave focus and the keyboard as they
                // are.
                if (CurrentViewModel.IsSearchOpen && !isSearchShown)
                {
                    SearchLayout.Visibility = ViewStates.Visible;
                    SearchEditText.RequestFocus();
                    isSearchShown = true;
                }
                else if (!CurrentViewModel.IsSearchOpen && isSearchShown)
                {
                    SearchLayout.Visibility = ViewStates.Gone;
                    ActivityHelper.HideSoftKeyboard(this);
                    isSearchShown = false;
                }
            }
            else if (e.PropertyName == "SelectedFilterType")
            {
                // The selected tab's text takes TopbarColor and its underline becomes visible; the
                // other tab turns grey with its underline Invisible. A filter type other than All
                // or Today changes nothing.
                if (CurrentViewModel.SelectedFilterType.FilterType == PurchaseOrderFilterType.All)
                {
                    AllTextView.SetTextColor(CurrentViewModel.Branding.TopbarColor.GetColor());
                    TodayTextView.SetTextColor(new Color(191, 191, 191));

                    AllView.Visibility = ViewStates.Visible;
                    TodayView.Visibility = ViewStates.Invisible;
                }
                else if (CurrentViewModel.SelectedFilterType.FilterType == PurchaseOrderFilterType.Today)
                {
                    AllTextView.SetTextColor(new Color(191, 191, 191));
                    TodayTextView.SetTextColor(CurrentViewModel.Branding.TopbarColor.GetColor());

                    AllView.Visibility = ViewStates.Invisible;
                    TodayView.Visibility = ViewStates.Visible;
                }
            }

        }

        private void AllContainer_Click(object sender, EventArgs e)
        {
            // Only issues the command; the highlight waits for the view model's SelectedFilterType
            // notification.
            CurrentViewModel.SelectFilterCommand.Execute(PurchaseOrderFilterType.All);
        }

        private void TodayContainer_Click(object sender, EventArgs e)
        {
            CurrentViewModel.SelectFilterCommand.Execute(PurchaseOrderFilterType.Today);
        }

        /// <summary>
        /// Replaces the view's background with a solid-colour GradientDrawable rounded per corner.
        /// </summary>
        private void SetViewRadii(View view, Color color, float leftTop = 0, float rightTop = 0, float rightBottom = 0, float leftBottom = 0)
        {
            var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();

            gradientDrawable.SetColor(color);
            // The eight values are x and y radius pairs, clockwise from top-left, so each corner
            // gets its radius twice and stays circular. For example, 60, 60, 0, 0 rounds only the
            // top two corners.
            gradientDrawable.SetCornerRadii(new float[] { leftTop, leftTop, rightTop, rightTop, rightBottom, rightBottom, leftBottom, leftBottom });

            view.Background = gradientDrawable;
        }
    }
}
