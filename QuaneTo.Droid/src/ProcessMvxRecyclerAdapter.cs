/*
 * Recycler adapter that flattens a list of CellContent processes into rows. The inner objects of
 * each expanded drop-down process are inserted directly after it. The flattened list is rebuilt
 * from the bound source every time ItemsSource is read, and ItemCount, GetItem and binding all
 * index into that rebuilt list. Top-level and inner rows get different layouts through the view
 * type. Expanding or collapsing a drop-down is reported to the RecyclerView as a range insert or
 * removal just after the parent row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.ViewHolders;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.UI;
using Cheesebaron.MvxPlugins.Connectivity;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class ProcessMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Rebuilt on every access, so each call costs a full pass over the source. Positions agree
        /// between calls only while the source and the expansion states stay the same.
        /// </summary>
        List<CellContent> Processes => ItemsSource.Cast<CellContent>().ToList();

        public override IEnumerable ItemsSource
        {
            get
            {
                // For example, a source of [A (drop-down, expanded, 2 children), B] yields [A, A1,
                // A2, B]; collapsing A yields [A, B].
                List<CellContent> list = new List<CellContent>();
                if (base.ItemsSource != null)
                {
                    // Each source item is marked as a top process before it is added. Inner
                    // objects are added as they are, so they rely on their own IsTopProcess being
                    // false to get the inner layout.
                    foreach (object s in base.ItemsSource)
                    {
                        (s as CellContent).IsTopProcess = true;
                        list.Add((s as CellContent));

                        // add children
                        CellContent p = s as CellContent;
                        if (p != null)
                        {
                            if (p.IsDropDown && p.Expanded)
                            {
                                list.AddRange(p.InnerObjects);
                            }
                        }
                    }
                }
                return list;
            }
            // Setting passes the unflattened source to the base adapter; only reading flattens it.
            set => base.ItemsSource = value;
        }

        public ProcessMvxRecyclerAdapter()
            : base()
        {
        }

        public ProcessMvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public ProcessMvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Counts the flattened rows, including visible children, not just the source items.
        /// </summary>
        public override int ItemCount => Processes.Count;

        /// <summary>
        /// Layout resource ids double as view type ids, which InflateViewForHolder inflates
        /// directly.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            CellContent p = GetItem(position) as CellContent;

            if (p.IsTopProcess)
            {
                return Resource.Layout.custom_plan_cell_topitem;
            }
            else if (!p.IsTopProcess)
            {
                return Resource.Layout.custom_plan_cell_inneritem;
            }

            return Resource.Layout.custom_plan_cell;

        }

        public override object GetItem(int position)
        {
            return Processes[position];
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            CellContent p = Processes[position];
            // Removing the handler before adding it keeps a row that is bound again, for example
            // after scrolling back into view, from being subscribed twice.
            if (p.IsDropDown)
            {
                p.PropertyChanged -= CellContent_PropertyChanged;
                p.PropertyChanged += CellContent_PropertyChanged;
            }

            base.OnBindViewHolder(holder, position);
        }

        private void CellContent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellContent.Expanded))
            {
                CellContent p = sender as CellContent;
                // The parent's index in the flattened list, which already reflects the new
                // Expanded value, with its children in the slots right after it. For a parent at 3
                // with 2 children, expanding reports inserts at 4 and 5.
                int pos = Processes.IndexOf(p);
                int count = p.InnerObjects.Count;
                if (p.Expanded)
                {
                    NotifyItemRangeInserted(pos + 1, count);
                }
                else
                {
                    NotifyItemRangeRemoved(pos + 1, count);
                }
            }
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // The view type is a layout resource id, so it is inflated with MvvmCross bindings
            // directly and not yet attached to the parent.
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
