/*
 * Shows audit-creation headers as one flat RecyclerView list, where each expanded header is
 * followed by its item rows. The ItemsSource getter rebuilds that flat list on every read, and
 * counts, lookups and bindings all use it. Changes to the bound header collection are remapped to
 * flat positions before RecyclerView is notified. Toggling a header's Expanded inserts or removes
 * its child rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class AuditCreationListViewAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Flattens the bound headers: each header is followed by its AuditCreationItemModels only
        /// while Expanded is true. Example: headers A (expanded, 3 items) and B (collapsed) give
        /// [A, a1, a2, a3, B], five rows. A new list is built on every read, so positions always
        /// reflect the current Expanded flags.
        /// </summary>
        public override IEnumerable ItemsSource
        {
            get
            {
                List<object> itemsSource = new List<object>();
                if (base.ItemsSource != null)
                {
                    foreach (object group in base.ItemsSource)
                    {
                        itemsSource.Add(group as AuditCreationHeaderModel);
                        AuditCreationHeaderModel auditCreationHeader = group as AuditCreationHeaderModel;
                        if (auditCreationHeader != null)
                        {
                            if (auditCreationHeader.Expanded)
                            {
                                itemsSource.AddRange(auditCreationHeader.AuditCreationItemModels);
                            }
                        }
                    }

                }
                return itemsSource;
            }
            set
            {
                SetItemsSource(value);
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Raw collection events carry indexes into the header list, while RecyclerView needs flat
        /// row positions. Add and Remove are therefore remapped through the flattened list before
        /// notifying, and other actions pass through unchanged.
        /// </summary>
        protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                object item = (sender as IList)[e.NewStartingIndex];

                if (item != null)
                {
                    // The new header is already in the source, so its flat position can be looked
                    // up. Example: adding B at raw index 1 after A, which is expanded with 3
                    // items, yields flat index 4.
                    int index = (ItemsSource as IList).IndexOf(item);
                    if (index > -1)
                    {
                        NotifyCollectionChangedEventArgs newE = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, index);
                        NotifyDataSetChanged(newE);
                    }
                    else
                    {
                        NotifyDataSetChanged(e);
                    }
                }
                else
                {
                    NotifyDataSetChanged(e);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                IList source = sender as IList;
                // The removed entry is already gone, so whatever now sits at the old raw index
                // starts at the flat position where the removed rows began. At the end, that
                // position is the flat count. Example: removing B from [A (expanded, 3), B, C]
                // leaves C at flat index 4.
                bool atEnd = e.OldStartingIndex >= source.Count;
                object item = atEnd ? null : source[e.OldStartingIndex];
                if (item != null || atEnd)
                {
                    int index = atEnd ? (ItemsSource as IList).Count : (ItemsSource as IList).IndexOf(item);
                    if (index > -1)
                    {
                        // With a header that was expanded, the child rows that went with it are
                        // counted along with the removed entries.
                        base.NotifyItemRangeRemoved(index, CountRemovedRows(e.OldItems));
                    }
                    else
                    {
                        NotifyDataSetChanged(e);
                    }
                }
            }
            else
            {
                NotifyDataSetChanged(e);
            }
        }

        /// <summary>
        /// Counts one row per removed entry plus the child rows of each entry that is a header with
        /// Expanded true. Example: an expanded header with 2 items plus a collapsed header gives 1
        /// + 2 + 1 = 4.
        /// </summary>
        private static int CountRemovedRows(IList oldItems)
        {
            int rows = 0;
            foreach (object old in oldItems)
            {
                rows++;
                AuditCreationHeaderModel header = old as AuditCreationHeaderModel;
                if (header != null && header.Expanded)
                    rows += header.AuditCreationItemModels.Count;
            }
            return rows;
        }


        /// <summary>
        /// Maps a collection change to the matching RecyclerView notification using the event's
        /// indexes as they are, so callers pass flat positions. Exceptions raised while notifying
        /// are caught and discarded.
        /// </summary>
        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        base.NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            var oldRaw = e.OldItems[i];
                            var newRaw = e.NewItems[i];

                            var oldIndex = (ItemsSource as IList).IndexOf(oldRaw);
                            var newIndex = (ItemsSource as IList).IndexOf(newRaw);

                            base.NotifyItemMoved(oldIndex, newIndex);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        base.NotifyItemRangeChanged(e.NewStartingIndex, e.NewItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        base.NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        base.NotifyDataSetChanged();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {}
        }

        public override int ItemCount => (ItemsSource as IList).Count;


        public AuditCreationListViewAdapter() { }

        public AuditCreationListViewAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {}

        public AuditCreationListViewAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {}

        /// <summary>
        /// The returned view type is passed straight to BindingInflate in InflateViewForHolder, so
        /// it serves as the layout to inflate: one for headers, one for items and a third for
        /// anything else.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            object item = GetItem(position);
            if (item is AuditCreationHeaderModel)
                return 2131493072;

            if (item is AuditCreationItemModel)
                return 2131493073;

            return 2131493104;
        }

        public override object GetItem(int position)
        {
            return (ItemsSource as IList)[position];
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var itemModel = (ItemsSource as IList)[position] as AuditCreationHeaderModel;
            if (itemModel != null)
            {
                // Removing before adding keeps exactly one subscription per header, however often
                // its row is rebound.
                itemModel.PropertyChanged -= AuditCreationGroupModel_PropertyChanged;
                itemModel.PropertyChanged += AuditCreationGroupModel_PropertyChanged;
            }

            base.OnBindViewHolder(holder, position);
        }


        /// <summary>
        /// The ItemsSource getter already reads the new Expanded value, so only the notification is
        /// needed. Example: a header at flat index 2 with 3 items inserts or removes positions 3 to
        /// 5.
        /// </summary>
        private void AuditCreationGroupModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AuditCreationHeaderModel.Expanded))
            {
                AuditCreationHeaderModel model = sender as AuditCreationHeaderModel;

                int headerIndex = (ItemsSource as IList).IndexOf(model);
                int childCount = model.AuditCreationItemModels.Count;

                if (model.Expanded == true)
                    NotifyItemRangeInserted(headerIndex + 1, childCount);
                else
                    NotifyItemRangeRemoved(headerIndex + 1, childCount);
            }
        }

        protected override Android.Views.View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
