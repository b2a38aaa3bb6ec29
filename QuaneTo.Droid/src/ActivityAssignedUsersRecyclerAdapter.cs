/*
 * Adapts ActivityUserModel items for a RecyclerView. Users get the user layout and anything else
 * gets the no-data layout. Each row's remove control is hooked to RemoveAssignedToCommand of the
 * ActivityDetailsViewModel in the binding context. The bound user travels on the control's Tag
 * inside a JavaObjectWrapper, which is also defined here and lets any managed value sit where
 * Android expects a Java object.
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
    public class ActivityAssignedUsersRecyclerAdapter : BaseAnimatedMvxRecyclerAdapter
    {
        private List<ActivityUserModel> ActivityUsers => base.ItemsSource.Cast<ActivityUserModel>().ToList();

        public ActivityAssignedUsersRecyclerAdapter() { }

        public ActivityAssignedUsersRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ActivityAssignedUsersRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
        public override int GetItemViewType(int position)
        {
            var itemObj = this.GetItem(position);

            if (itemObj is ActivityUserModel)
            {
                return Resource.Layout.activity_details_user_item;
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
                var item = ActivityUsers.ElementAtOrDefault(position);

                // Here the remove control is a RelativeLayout, and the click handler casts its
                // sender to that same type.
                var removeButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.remove_button);

                if (removeButton != null)
                {
                    removeButton.Tag = new JavaObjectWrapper<ActivityUserModel>(item) { };
                    // Unsubscribing first stops handlers piling up on a view that the RecyclerView
                    // recycles and binds again.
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
                // If no wrapper sits on the Tag, the property access throws, and the catch below
                // logs it instead of letting it escape the click.
                var item = ((sender as RelativeLayout).Tag as JavaObjectWrapper<ActivityUserModel>).Item;


                if (item != null)
                {
                    // Anything other than an ActivityDetailsViewModel as data context leaves model
                    // null, so the click does nothing.
                    var model = this.BindingContext?.DataContext as ActivityDetailsViewModel;

                    model?.RemoveAssignedToCommand.Execute(item);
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

    /// <summary>
    /// View.Tag accepts only a Java.Lang.Object, so this subclass boxes a managed value for storage
    /// on a view and hands it back through Item.
    /// </summary>
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public JavaObjectWrapper(T item)
        {
            this.Item = item;
        }

        public T Item { get; set; }

        public static JavaObjectWrapper<T> Create(T item)
        {
            return new JavaObjectWrapper<T>(item);
        }
    }
}
