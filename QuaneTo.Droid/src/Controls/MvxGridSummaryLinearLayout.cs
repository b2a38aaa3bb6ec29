/*
 * A bindable linear layout whose rows come from MvxGridSummaryAdapter, so summary labels share the
 * widest measured width. The attribute constructor installs that adapter. The JNI handle
 * constructor does not.
 */
using QuaneTo.Droid.Adapters;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Binding.Droid.Views;
using System;

namespace QuaneTo.Droid.Controls
{
    public class MvxGridSummaryLinearLayout : MvxLinearLayout
    {
        public MvxGridSummaryLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Adapter = new MvxGridSummaryAdapter(context);
        }

        public MvxGridSummaryLinearLayout(IntPtr javaReference, JniHandleOwnership handle)
            : base(javaReference, handle)
        {
        }
    }
}
