/*
 * Shows audit details from an AuditDetailsViewModel, with a search panel that opens and closes in
 * two ways. The search button toggles it directly, and IsSearchOpen notifications from the view
 * model also set it. Both paths read and update isSearchShown, so a panel already in the requested
 * state is left alone.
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
    [Activity(Label = "AuditDetailsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditDetailsActivity : BasicActivity<AuditDetailsViewModel>
    {
        /// <summary>
        /// True while the search layout is visible; starts false, so the panel is treated as hidden
        /// after creation.
        /// </summary>
        private bool isSearchShown;

        private ImageButton searchButton;
        private View searchLayout;
        private SearchEditText searchEditText;

        /// <summary>
        /// Looked up on first use and cached. These must not be touched before SetContentView in
        /// OnCreate, since a null lookup is retried rather than kept.
        /// </summary>
        private ImageButton SearchButton { get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.audit_searchButton)); } }
        private View SearchLayout { get { return searchLayout ?? (searchLayout = FindViewById(Resource.Id.audit_searchLayout)); } }
        private SearchEditText SearchEditText { get { return searchEditText ?? (searchEditText = FindViewById<SearchEditText>(Resource.Id.search_editText)); } }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AuditDetailsActivity);
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            SearchButton.Click += SearchButton_Click;

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the search button handler attached in OnCreate.
            SearchButton.Click -= SearchButton_Click;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // Toggles from the flag's value before the click. Hiding the panel also dismisses the
            // keyboard; showing it focuses the search box; then the flag flips.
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


        private void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSearchOpen")
            {
                // Only a change from the state on screen has an effect. A notification for an
                // already-visible or already-hidden panel does nothing.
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
    }
}
