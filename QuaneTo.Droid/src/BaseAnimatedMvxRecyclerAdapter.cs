/*
 * Turns collection-change events from the bound ItemsSource into per-range RecyclerView
 * notifications, so inserts, moves and removals can animate instead of redrawing every row. Add
 * and Remove first locate the affected item in ItemsSource to choose the adapter position, and
 * fall back to the event's own indices when that fails. Every other action goes straight to the
 * mapping in NotifyDataSetChanged(e). Replacing ItemsSource as a whole still refreshes all rows.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class BaseAnimatedMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        public BaseAnimatedMvxRecyclerAdapter() { }

        public BaseAnimatedMvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public BaseAnimatedMvxRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                // A new source can differ in every position, so a full refresh follows instead of
                // ranged notifications.
                SetItemsSource(value);
                base.NotifyDataSetChanged();
            }
        }

        protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // The item is read from the sending list, which already holds it, and its position
                // is taken from ItemsSource. IndexOf returns the first equal item, so a duplicate
                // maps to the earlier copy.
                var newItem = (sender as IList)[e.NewStartingIndex];
                if (newItem != null)
                {
                    int index = (this.ItemsSource as IList).IndexOf(newItem);
                    if (index > -1)
                    {
                        // Only the starting index is swapped; NewItems and their count come from
                        // the original event.
                        var args = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, index);
                        this.NotifyDataSetChanged(args);
                        return;
                    }
                    this.NotifyDataSetChanged(e);
                    return;
                }
                this.NotifyDataSetChanged(e);
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // A remove with a negative index, a null sender or an emptied list falls back to
                // the event's own positions.
                if (e.OldStartingIndex >= 0 && sender != null && (sender as IList).Count > 0)
                {
                    // The removal has already happened, so removing the last item leaves
                    // OldStartingIndex one past the end: [a,b,c] minus c at 2 has Count 2 and
                    // takes the fallback.
                    if (e.OldStartingIndex >= (sender as IList).Count)
                    {
                        this.NotifyDataSetChanged(e);
                        return;
                    }

                    // This is the item that moved into the freed slot. Removing b at 1 from
                    // [a,b,c] leaves c here, IndexOf(c) in ItemsSource is 1, and rows from 1 for
                    // the count of removed items are reported removed.
                    var oldItem = (sender as IList)[e.OldStartingIndex];
                    if (oldItem != null)
                    {
                        int index = (this.ItemsSource as IList).IndexOf(oldItem);
                        if (index > -1)
                        {
                            base.NotifyItemRangeRemoved(index, e.OldItems.Count);
                            return;
                        }
                        this.NotifyDataSetChanged(e);
                        return;
                    }
                }
                this.NotifyDataSetChanged(e);
            }
            else
            {
                this.NotifyDataSetChanged(e);
            }
        }

        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Any exception in the mapping, such as a null item list, is swallowed, and no
                // notification goes out for that event.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        base.NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Old and new positions come from the event's starting indices, since the
                        // current list holds each moved item at its new position only.
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            var oldItem = e.OldItems[i];
                            var newItem = e.NewItems[i];
                            base.NotifyItemMoved(e.OldStartingIndex + i, e.NewStartingIndex + i);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        base.NotifyItemRangeChanged(e.NewStartingIndex, e.NewItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        base.NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset carries no positions, so every row is redrawn.
                        base.NotifyDataSetChanged();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
