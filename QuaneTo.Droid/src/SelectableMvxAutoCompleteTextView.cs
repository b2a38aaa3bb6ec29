using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Binding.Droid.Views;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Auto-complete field whose whole text is selected when it gets focus, so a scanned or typed
    /// value replaces the previous one.
    /// </summary>
    public class SelectableMvxAutoCompleteTextView : MvxAutoCompleteTextView
    {
        public SelectableMvxAutoCompleteTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetSelectAllOnFocus(true);
        }

        public SelectableMvxAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            SetSelectAllOnFocus(true);
        }
    }
}
