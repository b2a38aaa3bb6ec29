/*
 * A bindable linear layout whose rows are built by MvxDictionaryScannerAdapter, so scanner keys
 * share one measured width. Only the constructor taking attributes installs that adapter. The JNI
 * handle constructor leaves it unset.
 */
using QuaneTo.Droid.Adapters;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Binding.Droid.Views;
using System;

namespace QuaneTo.Droid.Controls
{
    public class MvxDictionaryScannerLinearLayout : MvxLinearLayout
    {
        public MvxDictionaryScannerLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Adapter = new MvxDictionaryScannerAdapter(context);
        }

        public MvxDictionaryScannerLinearLayout(IntPtr javaReference, JniHandleOwnership handle)
            : base(javaReference, handle)
        {
        }
    }
}
