/*
 * Adapts a list of ActivityIssueModel items for a RecyclerView. Each issue gets the issue layout
 * and any other item gets the no-data layout. Binding wires a remove button and an expandable
 * container to the row's current item. The model rides on each view's Tag inside a
 * JavaObjectWrapper, so the click handlers read back whatever item the recycled view now shows.
 * Removing goes through RemoveSelectedIssueCommand of the ActivityDetailsViewModel in the binding
 * context, while tapping the container only flips the item's IsExpanded flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class ActivityAssignedIssueRecyclerAdapter : BaseAnimatedMvxRecyclerAdapter
    { 
        /// <summary>
        /// Rebuilt on every access by casting each item of ItemsSource. A non-issue item in the
        /// source makes Cast throw, which OnBindViewHolder catches and logs.
        /// </summary>
        private List<ActivityIssueModel> ActivityIssues => base.ItemsSource.Cast<ActivityIssueModel>().ToList();

        public ActivityAssignedIssueRecyclerAdapter() { }

        public ActivityAssignedIssueRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ActivityAssignedIssueRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
        /// <summary>
        /// The returned value is a layout resource id, which InflateViewForHolder inflates directly
        /// as the row layout.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var itemObj = this.GetItem(position);

            if (itemObj is ActivityIssueModel)
            {
                return Resource.Layout.activity_details_issue_item;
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
                // ElementAtOrDefault gives null past the end, and a null item makes both click
                // handlers do nothing.
                var item = ActivityIssues.ElementAtOrDefault(position);

                var removeButton = holder.ItemView.FindViewById<ImageButton>(Resource.Id.remove_button);

                if (removeButton != null)
                {
                    removeButton.Tag = new JavaObjectWrapper<ActivityIssueModel>(item);
                    // Removing before adding keeps exactly one subscription when a recycled view
                    // is bound again, so one tap runs the handler once.
                    removeButton.Click -= this.RemoveButton_Click;
                    removeButton.Click += this.RemoveButton_Click;
                }

                var mainContainer = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.main_container);

                if (mainContainer != null)
                {
                    mainContainer.Tag = new JavaObjectWrapper<ActivityIssueModel>(item);
                    mainContainer.Click -= this.MainContainer_Click;
                    mainContainer.Click += this.MainContainer_Click;
                }

            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e, LogType.Fatal);
            }

            // Runs even after a logged failure, so the MvvmCross data binding of the row still
            // happens.
            base.OnBindViewHolder(holder, position);
        }

        void MainContainer_Click(object sender, EventArgs e)
        {
            var item = ((sender as RelativeLayout).Tag as JavaObjectWrapper<ActivityIssueModel>).Item;
            if (item != null)
            {
                item.IsExpanded = !item.IsExpanded;
            }
        }
        void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                var item = ((sender as ImageButton).Tag as JavaObjectWrapper<ActivityIssueModel>).Item;

                if (item != null)
                {
                    var model = this.BindingContext?.DataContext as ActivityDetailsViewModel;

                    model?.RemoveSelectedIssueCommand.Execute(item);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex, LogType.Fatal);

            }
        }


        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
