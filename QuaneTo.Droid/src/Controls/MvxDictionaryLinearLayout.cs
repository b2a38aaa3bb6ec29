/*
 * A bindable linear layout whose rows are built by MvxDictionaryAdapter, so their key views share
 * one measured width. Only the attribute constructor installs that adapter. The JNI handle
 * constructor sets none.
 */
using QuaneTo.Droid.Adapters;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Binding.Droid.Views;
using System;

namespace QuaneTo.Droid.Controls
{
    public class MvxDictionaryLinearLayout : MvxLinearLayout
    {
        public MvxDictionaryLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Adapter = new MvxDictionaryAdapter(context);
        }

        public MvxDictionaryLinearLayout(IntPtr javaReference, JniHandleOwnership handle)
            : base(javaReference, handle)
        {
        }
    }
}
