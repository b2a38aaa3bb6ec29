/*
 * Drives the activity log list, where every row uses the same layout. GetItemViewType returns that
 * layout's resource ID as the view type. InflateViewForHolder passes the view type straight to
 * BindingInflate, so one number is both the type key and the layout to inflate. The bind and
 * create overrides only call the base adapter.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace QuaneTo.Droid
{
    public class ActivityLogsRecyclerAdapter : BaseAnimatedMvxRecyclerAdapter
    {
        public ActivityLogsRecyclerAdapter() : base()
        {}

        public ActivityLogsRecyclerAdapter(MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {}

        public ActivityLogsRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {}

        /// <summary>
        /// Every position gets the same layout ID, so the recycler treats all rows as one
        /// interchangeable type.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            GetItem(position);
            return Resource.Layout.item_activitylogrecyclerview_progresslog;
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
        }
            
        protected override View InflateViewForHolder(ViewGroup parent, int viewType, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext)
        {
            switch (viewType)
            {
                default:
                    // The view type is a layout resource ID and is inflated directly without
                    // attaching to the parent, and the binding context binds the row to its item.
                    return bindingContext.BindingInflate(viewType, parent, false);
            }
        }
        
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
