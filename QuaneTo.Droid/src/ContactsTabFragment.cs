using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Contacts tab: the contacts screen's layout inside the main screen, whose search and barcode
    /// buttons are hidden while it is shown.
    /// </summary>
    public class ContactsTabFragment : BasicFragment<ContactsTabViewModel>
    {
        private bool isSearchShown;
        private RelativeLayout searchLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            MainActivity mainActivity = Activity as MainActivity;
            mainActivity.SearchButton.Visibility = ViewStates.Gone;
            mainActivity.BarcodeButton.Visibility = ViewStates.Gone;

            var view = this.BindingInflate(Resource.Layout.ContactsActivity, null);
            searchLayout = view.FindViewById<RelativeLayout>(Resource.Id.searchLayout);
            view.FindViewById<ImageButton>(Resource.Id.btnShowSearchLayout).Click += SearchButton_Click;
            return view;
        }

        /// <summary>
        /// Toggles the search panel, as on the contacts screen. Closing it also hides the soft
        /// keyboard.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            if (isSearchShown)
            {
                searchLayout.Visibility = ViewStates.Gone;
                ActivityHelper.HideSoftKeyboard(Activity);
            }
            else
            {
                searchLayout.Visibility = ViewStates.Visible;
            }

            isSearchShown = !isSearchShown;
        }
    }
}
