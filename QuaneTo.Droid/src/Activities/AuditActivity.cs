/*
 * Runs the portrait audit list screen on top of its AuditViewModel. Two paths open and close the
 * search panel: the search button toggles it directly, and the view model's IsSearchOpen
 * notifications drive it as well. Both paths go through the isSearchShown flag so they agree on
 * what is on screen. Tapping the Open or Finished tab only sends the filter type to
 * SelectFilterCommand. The tab text colours and underlines change later, when the view model
 * raises SelectedFilterType, so the highlight always follows the view model and not the tap.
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
    /// <summary>
    /// Portrait-only audit list with a toggled search bar and Open/Finished tabs.
    /// </summary>
    [Activity(Label = "AuditActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuditActivity : BasicActivity<AuditViewModel>
    {
        /// <summary>
        /// Tracks whether the search layout is currently visible; it starts false, so the layout is
        /// treated as hidden at creation. The button handler and the IsSearchOpen handler both read
        /// and write it, which keeps the two paths from showing or hiding the panel twice.
        /// </summary>
        private bool isSearchShown;

        private ImageButton searchButton;
        private View searchLayout;
        private SearchEditText searchEditText;
        private RelativeLayout openContainer;
        private TextView openTextView;
        private View openView;
        private RelativeLayout finishedContainer;
        private TextView finishedTextView;
        private View finishedView;

        /// <summary>
        /// Each accessor looks its view up on first use and caches it in the backing field. A null
        /// result is stored as null and retried on the next access, so these only resolve once
        /// SetContentView has run in OnCreate.
        /// </summary>
        private ImageButton SearchButton { get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.audit_searchButton)); } }
        private View SearchLayout { get { return searchLayout ?? (searchLayout = FindViewById(Resource.Id.audit_searchLayout)); } }
        private SearchEditText SearchEditText { get { return searchEditText ?? (searchEditText = FindViewById<SearchEditText>(Resource.Id.search_editText)); } }
        private RelativeLayout OpenContainer { get { return openContainer ?? (openContainer = FindViewById<RelativeLayout>(Resource.Id.open_container)); } }
        private TextView OpenTextView { get { return openTextView ?? (openTextView = FindViewById<TextView>(Resource.Id.open_textView)); } }
        private View OpenView { get { return openView ?? (openView = FindViewById(Resource.Id.open_view)); } }
        private RelativeLayout FinishedContainer { get { return finishedContainer ?? (finishedContainer = FindViewById<RelativeLayout>(Resource.Id.finished_container)); } }
        private TextView FinishedTextView { get { return finishedTextView ?? (finishedTextView = FindViewById<TextView>(Resource.Id.finished_textView)); } }
        private View FinishedView { get { return finishedView ?? (finishedView = FindViewById(Resource.Id.finished_view)); } }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must come before any of the cached view accessors are used below, or FindViewById
            // has no layout to search.
            SetContentView(Resource.Layout.AuditActivity);
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            SearchButton.Click += SearchButton_Click;
            OpenContainer.Click += OpenContainer_Click;
            FinishedContainer.Click += FinishedContainer_Click;

            // Both tab underlines get a TabbarSelectedColor background once here, with only the
            // top two corners rounded; afterwards only their Visibility changes, so the colour is
            // not reapplied on tab switches.
            SetViewRadii(OpenView, CurrentViewModel.Branding.TabbarSelectedColor.GetColor(), 60, 60, 0, 0);
            SetViewRadii(FinishedView, CurrentViewModel.Branding.TabbarSelectedColor.GetColor(), 60, 60, 0, 0);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the three click handlers that OnCreate attached.
            SearchButton.Click -= SearchButton_Click;
            OpenContainer.Click -= OpenContainer_Click;
            FinishedContainer.Click -= FinishedContainer_Click;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // The branch reads the flag before it is flipped at the end. For example, with the
            // panel shown, a click hides it and dismisses the keyboard, then sets the flag to
            // false; the next click shows it and focuses the search box.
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
                // Acts only when the view model's state differs from what is on screen. A repeated
                // notification for the same state leaves focus and the keyboard alone, and so does
                // a notification for a state the button has already produced.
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
                // Open tab highlighted in the top-bar colour, the other grey; Invisible
                // keeps the tab row from resizing.
                if (CurrentViewModel.SelectedFilterType.FilterType == AuditListType.Open)
                {
                    // The selected tab's text uses TopbarColor, while its underline keeps the
                    // TabbarSelectedColor set in OnCreate. A filter type other than Open or
                    // Finished leaves both tabs as they were.
                    OpenTextView.SetTextColor(CurrentViewModel.Branding.TopbarColor.GetColor());
                    FinishedTextView.SetTextColor(new Color(191, 191, 191));

                    OpenView.Visibility = ViewStates.Visible;
                    FinishedView.Visibility = ViewStates.Invisible;
                }
                else if (CurrentViewModel.SelectedFilterType.FilterType == AuditListType.Finished)
                {
                    OpenTextView.SetTextColor(new Color(191, 191, 191));
                    FinishedTextView.SetTextColor(CurrentViewModel.Branding.TopbarColor.GetColor());

                    OpenView.Visibility = ViewStates.Invisible;
                    FinishedView.Visibility = ViewStates.Visible;
                }
            }

        }

        /// <summary>
        /// Does not touch the tab visuals; they update only when the command leads the view model
        /// to raise SelectedFilterType.
        /// </summary>
        private void OpenContainer_Click(object sender, EventArgs e)
        {
            CurrentViewModel.SelectFilterCommand.Execute(AuditListType.Open);
        }

        private void FinishedContainer_Click(object sender, EventArgs e)
        {
            CurrentViewModel.SelectFilterCommand.Execute(AuditListType.Finished);
        }

        /// <summary>
        /// Builds a solid-colour rounded rectangle and replaces the view's background with it.
        /// </summary>
        private void SetViewRadii(View view, Color color, float leftTop = 0, float rightTop = 0, float rightBottom = 0, float leftBottom = 0)
        {
            var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();

            gradientDrawable.SetColor(color);
            // GradientDrawable expects eight values, an x and y radius for each corner, clockwise
            // from top-left. Each corner gets its value twice, so corners are circular. With 60,
            // 60, 0, 0 the top-left and top-right are rounded by 60 pixels and the bottom stays
            // square.
            gradientDrawable.SetCornerRadii(new float[] { leftTop, leftTop, rightTop, rightTop, rightBottom, rightBottom, leftBottom, leftBottom });

            view.Background = gradientDrawable;
        }
    }
}
