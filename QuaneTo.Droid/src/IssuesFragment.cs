/*
 * Shows the issues tab and toggles a search bar above it by moving the top margin of the
 * activity's main content container by the bar's measured height. MainActivity's toolbar search
 * button calls OnSearchClicked, and isSearchShown flips on each call so the next call reverses the
 * last. Views are found in the activity and cached on first use.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using Android.Animation;
using QuaneTo.Core.Model;
using MvvmCross.Binding.Droid.BindingContext;

namespace QuaneTo.Droid
{
    public class IssuesFragment : BasicFragment<IssuesViewModel>
    {
        private bool isSearchShown = false;

        private RelativeLayout searchLayout;
        private RelativeLayout SearchLayout
        {
            get
            {
                if (searchLayout == null)
                {
                    searchLayout = Activity.FindViewById<RelativeLayout>(Resource.Id.issues_activity_searchLayout);
                }
                return searchLayout;
            }
        }

        private SearchEditText searchEditText;
        private SearchEditText SearchEditText
        {
            get
            {
                if (searchEditText == null)
                {
                    searchEditText = Activity.FindViewById<SearchEditText>(Resource.Id.issues_activity_searchEditText);
                }
                return searchEditText;
            }
        }

        private FrameLayout contentLayout;
        private FrameLayout ContentLayout
        {
            get
            {
                if (contentLayout == null)
                {
                    contentLayout = Activity.FindViewById<FrameLayout>(Resource.Id.main_activity_container);
                }
                return contentLayout;
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The toolbar belongs to MainActivity and is shared by the tabs, so this tab sets both
            // buttons visible whenever its view is created.
            MainActivity mainActivity = Activity as MainActivity;
            mainActivity.SearchButton.Visibility = ViewStates.Visible;
            mainActivity.BarcodeButton.Visibility = ViewStates.Visible;
            return this.BindingInflate(Resource.Layout.issues_view, null);
        }

        public void OnSearchClicked()
        {
            // Example: a bar measured at 96 gives a change of 0 to 96 on opening and 96 to 0 on
            // closing; if the bar was never measured both ends are 0.
            int searchLayoutHeight = SearchLayout.MeasuredHeight;
            int from = isSearchShown ? searchLayoutHeight : 0;
            int to = isSearchShown ? 0 : searchLayoutHeight;
            ValueAnimator animator = AnimationHelper.CreateMarginValueAnimation(from, to, ContentLayout, 200, AnimationMargin.Top);
            if (isSearchShown)
            {
                // The bar becomes invisible only after the slide back ends, so it stays drawn
                // until the content covers it; Invisible rather than Gone keeps it measured for
                // the next opening.
                animator.AnimationEnd += (sender, e) =>
                {
                    SearchLayout.Visibility = ViewStates.Invisible;
                };
                ActivityHelper.HideSoftKeyboard(Activity, null);
            }
            else
            {
                // Opening shows the bar before the animation starts so it is visible as the
                // content moves down.
                SearchLayout.Visibility = ViewStates.Visible;
                SearchEditText.RequestFocus();
            }
            animator.Start();
            isSearchShown = !isSearchShown;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
        }
    }
}
