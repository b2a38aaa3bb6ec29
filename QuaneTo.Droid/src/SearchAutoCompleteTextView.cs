using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Auto-complete field that runs OnSearchCommand when the soft keyboard's search key is
    /// pressed, as SearchEditText does.
    /// </summary>
    public class SearchAutoCompleteTextView : AutoCompleteTextView, TextView.IOnEditorActionListener
    {
        public MvxCommand OnSearchCommand { get; set; }

        public SearchAutoCompleteTextView(Context context)
            : base(context)
        {
            Setup();
        }

        public SearchAutoCompleteTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Setup();
        }

        public SearchAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Setup();
        }

        private void Setup()
        {
            ImeOptions = ImeAction.Search;
            InputType = InputTypes.ClassText;

            SetOnEditorActionListener(this);
        }

        /// <summary>
        /// Consumes only the search action; the keyboard is hidden even when no command is set.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Search)
            {
                ActivityHelper.HideSoftKeyboard(Context as Android.App.Activity, WindowToken);
                OnSearchCommand?.Execute();
                return true;
            }

            return false;
        }
    }
}
