/*
 * Shows the contacts screen and lets one button toggle a search panel. The button and panel views
 * are looked up on first use and then cached. A bool flag tracks whether the panel is currently
 * shown, and each click flips it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    [Activity(Label = "ContactsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactsActivity : BasicActivity<ContactsViewModel>
    {
        /// <summary>
        /// Cached by the SearchButton property; it stays null until the property is first read
        /// after the layout is inflated.
        /// </summary>
        private ImageButton searchButton;
        private RelativeLayout searchLayout;
        /// <summary>
        /// Starts false, matching a panel that is hidden when the screen opens, so the first click
        /// shows it.
        /// </summary>
        private bool isSearchShown;

        public ImageButton SearchButton
        {
            get { return searchButton ?? (searchButton = FindViewById<ImageButton>(Resource.Id.btnShowSearchLayout)); }
        }

        private RelativeLayout SearchLayout
        {
            get { return searchLayout ?? (searchLayout = FindViewById<RelativeLayout>(Resource.Id.searchLayout)); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ContactsActivity);

            // Subscribed only after SetContentView, because the lazy lookup needs the inflated
            // layout to find the button.
            SearchButton.Click += SearchButton_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SearchButton.Click -= SearchButton_Click;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // Hiding the panel also dismisses the soft keyboard; showing it leaves the keyboard
            // alone.
            if (isSearchShown)
            {
                SearchLayout.Visibility = Android.Views.ViewStates.Gone;
                ActivityHelper.HideSoftKeyboard(this);
            }
            else
                SearchLayout.Visibility = Android.Views.ViewStates.Visible;

            // Flipped after either branch, so the flag always matches the visibility that was just
            // set.
            isSearchShown = !isSearchShown;
        }
    }
}
