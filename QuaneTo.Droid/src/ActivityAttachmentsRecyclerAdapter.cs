/*
 * Adapts ActivityAttachmentModel items for a RecyclerView and declares the matching
 * MvxRecyclerView. Attachments get the attachment layout and other items get the no-data layout.
 * Binding stores the row's attachment on its remove control and routes a tap to
 * RemoveAttachmentCommand of the ActivityDetailsViewModel in the binding context. The view's
 * two-argument and four-argument constructors install this adapter, and the three-argument one
 * keeps the base default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class ActivityAttachmentsRecyclerAdapter : BaseAnimatedMvxRecyclerAdapter
    { 
        /// <summary>
        /// Each access casts the whole ItemsSource into a new list, so one bind costs a pass over
        /// every item.
        /// </summary>
        private List<ActivityAttachmentModel> ActivityAttachments => base.ItemsSource.Cast<ActivityAttachmentModel>().ToList();

        public ActivityAttachmentsRecyclerAdapter() { }

        public ActivityAttachmentsRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ActivityAttachmentsRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
        public override int GetItemViewType(int position)
        {
            var itemObj = this.GetItem(position);

            if (itemObj is ActivityAttachmentModel)
            {
                return Resource.Layout.activity_details_attachments_item;
            }
            else
            {
                return Resource.Layout.activity_details_no_data_item;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // Past the end this yields null; the Tag then wraps null and the click handler
                // skips it.
                var item = ActivityAttachments.ElementAtOrDefault(position);

                var removeButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.remove_button);

                if (removeButton != null)
                {
                    // A fresh wrapper is set on every bind because a recycled view may now show a
                    // different attachment.
                    removeButton.Tag = new JavaObjectWrapper<ActivityAttachmentModel>(item);
                    removeButton.Click -= this.RemoveButton_Click;
                    removeButton.Click += this.RemoveButton_Click;
                }

            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e, LogType.Fatal);
            }

            base.OnBindViewHolder(holder, position);
        }

        void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender is the RelativeLayout subscribed in OnBindViewHolder; a missing
                // wrapper throws here and is logged by the catch.
                var item = ((sender as RelativeLayout).Tag as JavaObjectWrapper<ActivityAttachmentModel>).Item;

                if (item != null)
                {
                    var model = this.BindingContext?.DataContext as ActivityDetailsViewModel;

                    // A null model, meaning the data context is not an ActivityDetailsViewModel,
                    // skips the command.
                    model?.RemoveAttachmentCommand.Execute(item);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex, LogType.Fatal);
            }
        }


        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // Passing false lets RecyclerView attach the inflated row itself, while the layout
            // params of parent still apply.
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }

    public class ActivityAttachmentsRecyclerView : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView
    {
        public ActivityAttachmentsRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public ActivityAttachmentsRecyclerView(Android.Content.Context context, IAttributeSet attrs) :
        base(context, attrs, 0, new ActivityAttachmentsRecyclerAdapter())
        {
        }

        public ActivityAttachmentsRecyclerView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Whatever adapter is passed in, the base receives a new
        /// ActivityAttachmentsRecyclerAdapter.
        /// </summary>
        public ActivityAttachmentsRecyclerView(Android.Content.Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) :
            base(context, attrs, defStyle, new ActivityAttachmentsRecyclerAdapter())
        {
        }
    }
}
