/*
 * A RecyclerView for audit details. Each constructor passes the base a new AuditDetailsListAdapter
 * built from the view's context, so rows come filtered to visible items and share one layout.
 */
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
    public class AuditDetailsListView : MvxRecyclerView
    {
        public AuditDetailsListView(Android.Content.Context context, IAttributeSet attrs)
            : base(context, attrs, 0, new AuditDetailsListAdapter(context))
        {}

        public AuditDetailsListView(Android.Content.Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new AuditDetailsListAdapter(context))
        {}
    }
}
