/*
 * Runs the message tab of the activity details screen, bound to ActivityDetailsViewModel. Enter in
 * the edit box or a tap on the add button runs SendMessageCommand when IsSendMessage allows it.
 * The bottom action bar is hidden while the edit box has focus or is tapped, and is shown again
 * 200 ms after sending, Back, Enter or loss of focus. Widgets are found on first use and cached,
 * and OnCreateView clears the caches so a new view never hands back widgets from an old one.
 */
using QuaneTo.Core;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Plugins.WebBrowser;
using System;
using Android.Runtime;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core.Models;
using ZXing.Net.Mobile.Android;
using ZXing.Common;

namespace QuaneTo.Droid.Fragments
{
    public class ActivityDetailsMessageTabFragment : MvxFragment
    {
		public ActivityDetailsViewModel CurrentViewModel
		{
			get
			{
                return  ViewModel as ActivityDetailsViewModel;
			}
        }

       	/// <summary>
       	/// Root of the inflated layout. The widget getters search inside it, so they cannot be used
       	/// before OnCreateView has set it.
       	/// </summary>
       	View viewContext;
        ActivityDetailsMessageEditText messageEditText;
        public ActivityDetailsMessageEditText MessageEditText
        {
            get
            {
                if (messageEditText == null) 
                {
                    messageEditText = viewContext.FindViewById<ActivityDetailsMessageEditText>(Resource.Id.messageEditText);
                }
                return messageEditText;
            }
        }

        ImageButton messageAddButton;
        public ImageButton MessageAddButton
        {
            get
            {
                if (messageAddButton == null)
                {
                    messageAddButton = viewContext.FindViewById<ImageButton>(Resource.Id.messageAddButton);
                }
                return messageAddButton;
            }
        }

        RelativeLayout messageTabBottomActionBar;
        public RelativeLayout MessageTabBottomActionBar
        {
            get
            {
                if (messageTabBottomActionBar == null)
                {
                    messageTabBottomActionBar = viewContext.FindViewById<RelativeLayout>(Resource.Id.messageTabBottomActionBar);
                }
                return messageTabBottomActionBar;
            }
        }

         /// <summary>
         /// The view model becomes the binding data context before any view exists, so
         /// BindingInflate in OnCreateView binds against it.
         /// </summary>
         public ActivityDetailsMessageTabFragment(IMvxViewModel viewModel)
        {
            DataContext = viewModel;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            
            // Inflated with no parent; the fragment manager attaches the returned view.
            View view = this.BindingInflate(Resource.Layout.page_fragment_activity_details_message_tab, null);
            viewContext = view;
            messageEditText = null; messageAddButton = null; messageTabBottomActionBar = null;
            // Enter and Back go through the edit text's delegate properties. Focus changes and
            // clicks use ordinary events, which OnDestroyView removes.
            MessageEditText.OnEnterPressed = OnMessageEditTextEnterPressed;
            MessageEditText.OnBackPressed = OnMessageEditTextClosePressed;
  
   			MessageEditText.FocusChange += MessageEditText_FocusChange;
            MessageAddButton.Click += MessageAddButton_Click;
            MessageEditText.Click += MessageEditText_Click;
            
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The caches still hold the destroyed view's widgets, so the handlers come off the
            // same instances they were added to.
            MessageEditText.FocusChange -= MessageEditText_FocusChange;
            MessageAddButton.Click -= MessageAddButton_Click;
            MessageEditText.Click -= MessageEditText_Click;
        }

        #endregion
  
		/// <summary>
		/// Returning true marks Enter as handled, so the key goes no further into the edit text.
		/// The keyboard is hidden even when nothing is sent.
		/// </summary>
		bool OnMessageEditTextEnterPressed()
		{
            if (CurrentViewModel.IsSendMessage) 
            {
                CurrentViewModel.SendMessageCommand.Execute();
            }
            ActivityHelper.HideSoftKeyboard(Activity);
            ShowMessageTabBottomActionBar();
            return true;
		}

        void OnMessageEditTextClosePressed()
        {
            ShowMessageTabBottomActionBar();
        }

        #region Events

		/// <summary>
		/// Unlike Enter, the button does nothing at all when IsSendMessage is false, leaving the
		/// keyboard and the bar as they are.
		/// </summary>
		void MessageAddButton_Click(object sender, EventArgs e)
		{
			if (CurrentViewModel.IsSendMessage)
			{
                ShowMessageTabBottomActionBar();
                CurrentViewModel.SendMessageCommand.Execute();
			}
		}

        /// <summary>
        /// Tapping a box that already has focus raises no focus change, so the click hides the bar
        /// as well.
        /// </summary>
        void MessageEditText_Click(object sender, EventArgs e)
        {
            MessageTabBottomActionBar.Visibility = ViewStates.Gone;
        }

        void MessageEditText_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            if (e.HasFocus) 
            {
                MessageTabBottomActionBar.Visibility = ViewStates.Gone;
            }
            else
            {
                ShowMessageTabBottomActionBar();
            }
        }

        /// <summary>
        /// Waits 200 ms on a background task, then sets visibility on the UI thread, where views
        /// must be changed. A hide that happens during the wait is overridden when the show runs.
        /// </summary>
        void ShowMessageTabBottomActionBar()
        {
            System.Threading.Tasks.Task.Run(async () => 
            { 
				await System.Threading.Tasks.Task.Delay(200);
                Activity.RunOnUiThread(() => 
                {
                    MessageTabBottomActionBar.Visibility = ViewStates.Visible;
                });
            });
        }

        #endregion
    }
}
