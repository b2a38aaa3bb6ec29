/*
 * Shows activity comments in a RecyclerView as a chat. Comments flagged IsUserMessage use the
 * outgoing layout, other comments use the incoming layout, and any non-comment item uses the
 * no-data layout. Binding is left entirely to MvvmCross with no click wiring. The accompanying
 * MvxRecyclerView installs this adapter from its two- and four-argument constructors.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class ActivityCommentsRecyclerAdapter : BaseAnimatedMvxRecyclerAdapter
    {

        public ActivityCommentsRecyclerAdapter() { }

        public ActivityCommentsRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ActivityCommentsRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The layout resource id doubles as the view type, so rows of the two comment kinds are
        /// never recycled into each other.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var itemObj = this.GetItem(position);

            if (itemObj is ActivityCommentModel)
            {
                if ((itemObj as ActivityCommentModel).IsUserMessage)
                {
                    return Resource.Layout.activity_details_comment_outgoing_item;
                }
                else
                {
                    return Resource.Layout.activity_details_comment_incoming_item;
                }
            }
            else
            {
                return Resource.Layout.activity_details_no_data_item;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Only the base binding runs; comment rows have no handlers to attach.
            base.OnBindViewHolder(holder, position);
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // viewType is already a layout id from GetItemViewType, so it is inflated with no
            // mapping.
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }

    public class ActivityCommentsRecyclerView : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView
    {
        public ActivityCommentsRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public ActivityCommentsRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs, 0, new ActivityCommentsRecyclerAdapter())
        {
        }

        /// <summary>
        /// This constructor keeps whatever adapter the base view creates by default.
        /// </summary>
        public ActivityCommentsRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The supplied adapter is replaced with a new ActivityCommentsRecyclerAdapter.
        /// </summary>
        public ActivityCommentsRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle, new ActivityCommentsRecyclerAdapter())
        {
        }
    }
}
