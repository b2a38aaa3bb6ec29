/*
 * A RecyclerView adapter that turns a list of contact filter groups into flat rows: each group
 * row, then its contacts while the group is Expanded. ItemsSource rebuilds that flat list on every
 * read, and ItemCount, GetItem and the view-type lookup all index into it. The view type of a row
 * is a layout resource id, which InflateViewForHolder inflates directly. Binding a group row
 * subscribes to the group's PropertyChanged. When Expanded flips, the handler reports the group's
 * contact rows as inserted or removed, so the list animates without a full reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class ContactsFilterListViewAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// The list is built fresh from the base source on every get. Example: group A is expanded
        /// with 2 contacts and group B is collapsed, which gives [A, a1, a2, B] and a count of 4.
        /// </summary>
        public override IEnumerable ItemsSource
        {
            get
            {
                var items = new List<object>();
                if (base.ItemsSource != null)
                {
                    foreach (var item in base.ItemsSource)
                    {
                        // A source entry that is not a group is added as null. GetItemViewType
                        // then maps it to the empty layout.
                        items.Add((item as ContactsFilterGroupModel));
                        var group = item as ContactsFilterGroupModel;
                        if (group != null && group.Expanded)
                        {
                            items.AddRange(group.ContactsFilterModels);
                        }
                    }
                }

                return items;
            }

            set { base.ItemsSource = value; }
        }

        public override int ItemCount
        {
            // The getter always returns a List, so this is the flattened row count, or 0 when
            // there is no source.
            get { return ItemsSource is IList list ? list.Count : 0; }
        }

        public ContactsFilterListViewAdapter()
        {
        }

        public ContactsFilterListViewAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ContactsFilterListViewAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The returned value is a layout id: the group layout, the contact layout, or the empty
        /// layout for anything else, including null rows.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item is ContactsFilterGroupModel)
            {
                return Resource.Layout.item_contacts_filter_group_layout;
            }

            if (item is ContactsFilterModel)
            {
                return Resource.Layout.item_contacts_filter_layout;
            }

            return Resource.Layout.item_empty_layout;
        }

        public override object GetItem(int position)
        {
            return (ItemsSource as IList)[position];
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = (ItemsSource as IList)[position] as ContactsFilterGroupModel;
            if (item != null)
            {
                // Removing the handler before adding it keeps one subscription per group, even
                // when the same group is bound again as holders recycle.
                item.PropertyChanged -= ContactsFilterGroupModel_PropertyChanged;
                item.PropertyChanged += ContactsFilterGroupModel_PropertyChanged;
            }

            base.OnBindViewHolder(holder, position);
        }

        void ContactsFilterGroupModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Expanded")
            {
                var group = sender as ContactsFilterGroupModel;
                // The group's contacts occupy the rows directly after it. Example: a group at
                // index 3 with 2 contacts inserts or removes rows 4 and 5.
                int groupIndex = (ItemsSource as IList).IndexOf(group);
                int groupItemCount = group.ContactsFilterModels.Count;

                if (group.Expanded)
                {
                    NotifyItemRangeInserted(groupIndex + 1, groupItemCount);
                }
                else
                {
                    NotifyItemRangeRemoved(groupIndex + 1, groupItemCount);
                }
            }
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // The view type is already a layout id, so it is inflated as-is with binding support
            // and not attached to the parent.
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
