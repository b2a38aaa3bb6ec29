/*
 * An EditText whose keyboard action is Search. Pressing it hides the soft keyboard and runs the
 * bound SearchCommand. SearchEditTextCommandBinding sets that command from MvvmCross bindings.
 * Gaining focus through RequestFocus opens the soft keyboard.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Text;
using MvvmCross.Core.ViewModels;
using QuaneTo.Core;
using Android.Views.InputMethods;
using MvvmCross.Binding.Droid.Target;
using System;
using MvvmCross.Platform;
using Android.Util;
using Android.Graphics;
using Android.Runtime;

namespace QuaneTo.Droid 
{   
    public class SearchEditText : EditText, TextView.IOnEditorActionListener
    {
        /// <summary>
        /// May be null; the editor action then only hides the keyboard.
        /// </summary>
        public MvxCommand SearchCommand { get; set; }

        public SearchEditText(Context context)
               : base(context)
        {
            Setup();
        }

        public SearchEditText(Context context, IAttributeSet attrs)
               : base(context, attrs)
        {
            Setup();
        }

        public SearchEditText(Context context, IAttributeSet attrs, int defStyle)
               : base(context, attrs, defStyle)
        {
            Setup();
        }

        /// <summary>
        /// The JNI constructor runs Setup as well, so all four constructors apply the same IME
        /// settings and listener.
        /// </summary>
        public SearchEditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership handle)
            : base(javaReference, handle)
        {
            Setup();
        }

        public override bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            var returnValue = base.RequestFocus(direction, previouslyFocusedRect);
            // Opens the keyboard whatever the focus result; the base result is still returned to
            // the caller.
            ActivityHelper.ShowSoftKeyboard(Context as Android.App.Activity);
            return returnValue;    
        }

        private void Setup()
        {
            ImeOptions = ImeAction.Search;
            // A plain single-line text class makes the keyboard show the Search action key instead
            // of a newline key.
            InputType = InputTypes.ClassText;

            SetOnEditorActionListener(this);
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Search)
            {
                ActivityHelper.HideSoftKeyboard(Context as Android.App.Activity, WindowToken);

                if (SearchCommand != null)
                {
                    SearchCommand.Execute();
                }

                // Returning true consumes the Search action. Any other action returns false and is
                // left to default handling.
                return true;
            }

            return false;
        }
    }

    public class SearchEditTextCommandBinding : MvxAndroidTargetBinding
    {
        public SearchEditTextCommandBinding(SearchEditText editText) : base(editText) { }

        public override Type TargetType => typeof(MvxCommand);

        protected override void SetValueImpl(object target, object value)
        {            
            var editText = target as SearchEditText;
            // A null value casts to a null command, which leaves the search action with nothing to
            // execute.
            MvxCommand newCommand = (MvxCommand)value;

            editText.SearchCommand = newCommand;
        }
    }
}
