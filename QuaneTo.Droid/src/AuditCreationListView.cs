/*
 * A RecyclerView bound through MvvmCross that shows audit-creation headers with their expandable
 * item rows. The two-argument constructor, used when the view is inflated from layout XML,
 * installs a new AuditCreationListViewAdapter, and so does the four-argument one. The
 * three-argument one keeps the base adapter, and the handle constructor lets the runtime rebuild
 * the managed wrapper.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.Views;
using MvvmCross.Platform.Exceptions;

namespace QuaneTo.Droid
{
    public class AuditCreationListView : MvxRecyclerView
    {
        public AuditCreationListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {}

        public AuditCreationListView(Android.Content.Context context, IAttributeSet attrs)
            : base(context, attrs, 0, new AuditCreationListViewAdapter())
        {}

        public AuditCreationListView(Android.Content.Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {}

        public AuditCreationListView(Android.Content.Context context, IAttributeSet attrs, int defStyle,
                                     IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new AuditCreationListViewAdapter())
        {}
    }
}
