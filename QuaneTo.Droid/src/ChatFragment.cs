/*
 * Shows the chat tab and toggles a search bar over it, sliding IssueTypeLayout's top margin by the
 * bar's measured height and showing or hiding the keyboard to match. OnActivityCreated finds the
 * edit text and gives it the view model's search command, so OnSearchClicked relies on that step
 * having run. isSearchShown is the toggle's only state, and the search button's click handler is
 * attached only while the bar is open.
 */
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using System;
using Android.Animation;
using QuaneTo.Core.Model;
using MvvmCross.Binding.Droid.BindingContext;

namespace QuaneTo.Droid
{
    public class ChatFragment : BasicFragment<ChatViewModel>
    {
        bool isSearchShown = false;

        private RelativeLayout searchLayout;
        /// <summary>
        /// Views are looked up in the activity's view tree, not the fragment's own view, and cached
        /// on first access.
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

        private SearchAutoCompleteTextView searchEditText;
        /// <summary>
        /// Not looked up lazily: the field is set in OnActivityCreated, so this returns null before
        /// that.
        /// </summary>
        private SearchAutoCompleteTextView SearchEditText
        {
            get
            {
                return searchEditText;
            }
        }

        private ImageButton searchButton;
        private ImageButton SearchButton
        {
            get
            {
                if (searchButton == null)
                {
                    searchButton = Activity.FindViewById<ImageButton>(Resource.Id.chat_activity_searchButton);
                }
                return searchButton;
            }
        }


        private FrameLayout issueTypeLayout;
        private FrameLayout IssueTypeLayout
        {
            get
            {
                if (issueTypeLayout == null)
                {
                    issueTypeLayout = Activity.FindViewById<FrameLayout>(Resource.Id.issue_type_layout);
                }
                return issueTypeLayout;
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            MainActivity mainActivity = Activity as MainActivity;
            mainActivity.SearchButton.Visibility = ViewStates.Visible;
            mainActivity.BarcodeButton.Visibility = ViewStates.Gone;

            return this.BindingInflate(Resource.Layout.chat_view, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            searchEditText = Activity.FindViewById<SearchAutoCompleteTextView>(Resource.Id.chat_activity_searchEditText);
            SearchEditText.OnSearchCommand = (ViewModel as ChatViewModel).OnSearchCommand;
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        /// <summary>
        /// Attached only while the bar is open; hides the keyboard for the edit text's window, then
        /// runs the view model's search command.
        /// </summary>
        private void SearchButtonClick(object sender, EventArgs e)
        {
            ActivityHelper.HideSoftKeyboard(Activity, SearchEditText.WindowToken);
            CurrentViewModel.OnSearchCommand.Execute();
        }

        public void OnSearchClicked()
        {

            // Example: with a measured height of 120, opening animates from 0 to 120 and closing
            // from 120 back to 0; a layout never measured gives 0 to 0 and nothing moves.
            int searchLayoutHeight = SearchLayout.MeasuredHeight;
            int from = isSearchShown ? searchLayoutHeight : 0;
            int to = isSearchShown ? 0 : searchLayoutHeight;
            ValueAnimator animator = AnimationHelper.CreateMarginValueAnimation(from, to, IssueTypeLayout, 200, AnimationMargin.Top);
            if (isSearchShown)
            {
                // Hiding waits for the animation to end so the bar stays drawn while the content
                // slides back; Invisible keeps it laid out, so MeasuredHeight stays valid for the
                // next opening.
                animator.AnimationEnd += (sender, e) =>
                {
                    SearchLayout.Visibility = ViewStates.Invisible;
                };
                // Each opening adds this handler and each closing removes it, so repeated toggles
                // do not stack handlers.
                SearchButton.Click -= SearchButtonClick;
                ActivityHelper.HideSoftKeyboard(Activity, null);
            }
            else
            {
                InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                SearchLayout.Visibility = ViewStates.Visible;
                inputManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
                SearchEditText.RequestFocus();
                SearchButton.Click += SearchButtonClick;
            }
            animator.Start();
            isSearchShown = !isSearchShown;
        }
    }
}
