/*
 * Drives the audit creation screen from an AuditCreationViewModel. The view model's notifications
 * dim or restore the create button, and they also open or close the search panel. The search
 * button toggles the same panel locally, and the isSearchShown flag keeps both paths consistent.
 * On teardown the view detaches its handlers before telling the view model to clean up.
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

namespace QuaneTo.Droid.Activities
{
    [Activity(Label = "AuditActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditCreationActivity : BasicActivity<AuditCreationViewModel>
    {
        /// <summary>
        /// Mirrors the search layout's visibility; both the button handler and the IsSearchOpen
        /// handler update it.
        /// </summary>
        private bool isSearchShown;

        private Button createAuditButton;
        private ImageButton searchButton;
        private View searchLayout;
        private SearchEditText searchEditText;

        /// <summary>
        /// Public, unlike the other accessors, but cached the same way: looked up on first use
        /// after SetContentView and stored.
        /// </summary>
        public Button CreateAuditButton { get { return createAuditButton ?? (createAuditButton = FindViewById<Button>(Resource.Id.createAudit_button)); } }
        private ImageButton SearchButton { get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.search_button)); } }
        private View SearchLayout { get { return searchLayout ?? (searchLayout = FindViewById(Resource.Id.search_layout)); } }
        private SearchEditText SearchEditText { get { return searchEditText ?? (searchEditText = FindViewById<SearchEditText>(Resource.Id.search_editText)); } }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AuditCreationActivity);
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            SearchButton.Click += SearchButton_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The property handler is detached before the view model's own OnDestroy runs. Any
            // notifications raised during that cleanup then no longer reach this activity's views.
            CurrentViewModel.PropertyChanged -= CurrentViewModel_PropertyChanged;
            SearchButton.Click -= SearchButton_Click;
            CurrentViewModel.OnDestroy();
        }

        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCreateAuditEnable")
            {
                // Only the opacity changes here: 1 when enabled, 0.5 when not. Whether the button
                // still responds to taps is not decided in this handler.
                CreateAuditButton.Alpha = CurrentViewModel.IsCreateAuditEnable ? 1 : 0.5f;
            }
            else if (e.PropertyName == "IsSearchOpen")
            {
                // Changes the panel only when the view model's state differs from the flag, so
                // repeated notifications do not refocus the box or hide the keyboard again.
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

        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // The flag is flipped after the branch, so the branch sees the state before the click.
            // Closing also dismisses the soft keyboard; opening moves focus into the search box.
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

    }
}
