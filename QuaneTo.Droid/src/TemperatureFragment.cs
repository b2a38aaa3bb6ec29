/*
 * Shows the temperature tab with the issues_view layout and the same search-bar toggle as the
 * issues tab. OnSearchClicked, called from MainActivity's toolbar search button, animates the top
 * margin of the activity's content container between 0 and the search bar's measured height.
 * isSearchShown records which way the next call goes.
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
    public class TemperatureFragment : BasicFragment<TemperatureViewModel>
    {
        private bool isSearchShown = false;

        private RelativeLayout searchLayout;
        /// <summary>
        /// Looks up the bar in the activity's view tree once and caches it; a null result is looked
        /// up again on the next access.
        /// </summary>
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

            MainActivity mainActivity = Activity as MainActivity;
            mainActivity.SearchButton.Visibility = ViewStates.Visible;
            mainActivity.BarcodeButton.Visibility = ViewStates.Visible;
            return this.BindingInflate(Resource.Layout.issues_view, null);
        }

        public void OnSearchClicked()
        {
            int searchLayoutHeight = SearchLayout.MeasuredHeight;
            // Example: while closed, a bar height of 80 animates 0 to 80 and sets isSearchShown;
            // the next call animates 80 back to 0.
            int from = isSearchShown ? searchLayoutHeight : 0;
            int to = isSearchShown ? 0 : searchLayoutHeight;
            ValueAnimator animator = AnimationHelper.CreateMarginValueAnimation(from, to, ContentLayout, 200, AnimationMargin.Top);
            if(isSearchShown)
            {
                // Visibility drops to Invisible only once the slide back ends, keeping the bar
                // laid out and measured for the next opening.
                animator.AnimationEnd += (sender, e) =>
                    {
                        SearchLayout.Visibility = ViewStates.Invisible;
                    };
                // Closing hides the keyboard at once rather than at the end of the animation.
                ActivityHelper.HideSoftKeyboard(Activity, null);
            }
            else
            {
                // Opening shows the bar and focuses the edit text before the slide starts.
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
    }
}
