/*
 * Shows purchase orders in an MvvmCross RecyclerView as one flat list. Each header row is followed
 * by its detail rows while the header is expanded, and every row has swipe-to-reveal action
 * buttons. The ItemsSource getter rebuilds that flat list from the bound collection on every read.
 * ItemCount, GetItem and the click handlers all go through it, so row positions follow the current
 * expand and filter state. GetItemViewType returns a layout resource id that InflateViewForHolder
 * inflates directly. OnBindViewHolder tags each action button with its row's item and wires a
 * handler that runs the matching command on the model. Handlers that change the row count then
 * send the matching Notify calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using QuaneTo.Droid.Utils;
using AndroidSwipeLayout;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    public class PurchaseOrderMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// The swipe row most recently opened, or null. Swipe_Opened, Swipe_Closing, OnScrolled and
        /// Content_Click keep it in step with the screen.
        /// </summary>
        private SwipeLayout selectedSwipeItem;

        /// <summary>
        /// Builds a new list from ItemsSource on each access, so every use pays for a full rebuild.
        /// Code that needs positions before and after a change must read it at each point.
        /// </summary>
        private List<IPurchaseOrder> PurchaseOrders
        {
            get { return ItemsSource.Cast<IPurchaseOrder>().ToList(); }
        }

        public override IEnumerable ItemsSource
        {
            // Flattens the bound collection. A PurchaseOrderModel is kept only if at least one
            // detail's Item is not hidden, and if it IsExpanded all of its details follow it,
            // hidden ones included. Items of any other type are dropped, and a null source gives
            // an empty list. For example, header A (expanded, 2 details) and header B (collapsed)
            // give A, A1, A2, B.
            get
            {
                var bookings = new List<IPurchaseOrder>();
                foreach (var item in base.ItemsSource ?? new object[0])
                {
                    var purchaseOrder = item as PurchaseOrderModel;
                    if (purchaseOrder != null)
                    {
                        if (purchaseOrder.PurchaseOrderDetails.Any(x => !x.Item.IsHidden))
                        {
                            bookings.Add(item as IPurchaseOrder);
                            if (purchaseOrder.IsExpanded)
                            {
                                bookings.AddRange(purchaseOrder.PurchaseOrderDetails);
                            }
                        }
                    }
                }

                return bookings;
            }
            // Setting stores the raw collection in the base class; only the getter applies the
            // flattening.
            set
            {
                base.ItemsSource = value;
            }
        }

        public PurchaseOrderMvxRecyclerAdapter() { }
        public PurchaseOrderMvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext) { }
        public PurchaseOrderMvxRecyclerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public override int ItemCount
        {
            get { return PurchaseOrders.Count; }
        }

        /// <summary>
        /// The view type doubles as the layout resource id, which InflateViewForHolder passes
        /// straight to BindingInflate. Rows of any other type use the CustomViewHolder layout.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item is PurchaseOrderModel) { return Resource.Layout.PO_Header; }
            if (item is PurchaseOrderDetailsModel) { return Resource.Layout.PO_Detail; }
            return Resource.Layout.CustomViewHolder;
        }

        public override object GetItem(int position)
        {
            try
            {
                // Asking for the third row from the end starts loading the next page, judged from
                // the last row. A header checks its own HasNextPage, and a detail checks its
                // Parent's. With 10 rows the trigger is position 7; with fewer than 3 rows it
                // never fires. Failures here are logged and the row is still returned.
                if (position == ItemCount - 3)
                {
                    var lastItem = PurchaseOrders.LastOrDefault();
                    if (lastItem != null)
                    {
                        var item = lastItem as PurchaseOrderModel;
                        if (item != null)
                        {
                            if (item.HasNextPage)
                            {
                                item.LoadNextPageCommand.Execute();
                            }
                        }
                        else
                        {
                            var childItem = lastItem as PurchaseOrderDetailsModel;
                            if (childItem != null && childItem.Parent.HasNextPage)
                            {
                                childItem.LoadNextPageCommand.Execute();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
            
            return PurchaseOrders[position];
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // ElementAtOrDefault gives null instead of throwing for a position past the end.
                var item = PurchaseOrders.ElementAtOrDefault(position);

                var swipeLayout = holder.ItemView.FindViewById<SwipeLayout>(Resource.Id.swipeId);
                if (swipeLayout != null)
                {
                    // Holders are recycled, so each handler is removed before it is added. Without
                    // the removal, a reused row would fire the same handler once per bind.
                    swipeLayout.Opened -= Swipe_Opened;
                    swipeLayout.Opened += Swipe_Opened;
                    swipeLayout.Closing -= Swipe_Closing;
                    swipeLayout.Closing += Swipe_Closing;
                }

                var contentButton = holder.ItemView.FindViewById<LinearLayout>(Resource.Id.contentButton);
                if (contentButton != null)
                {
                    // The Tag carries the bound item to the click handlers, which read it back
                    // through JavaObjectWrapper. It is reset on every bind so that a recycled view
                    // acts on its current row.
                    contentButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    contentButton.Click -= Content_Click;
                    contentButton.Click += Content_Click;
                }

                var editBtn = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.editButton);

                if (editBtn != null)
                {
                    editBtn.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    editBtn.Click -= EditButton_Click;
                    editBtn.Click += EditButton_Click;
                }

                var grButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.grButton);

                if (grButton != null)
                {
                    grButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    grButton.Click -= GoodsReceiptLineButton_Click;
                    grButton.Click += GoodsReceiptLineButton_Click;
                }

                var filterOutButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.filterOutButton);

                if (filterOutButton != null)
                {
                    filterOutButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    filterOutButton.Click -= FilterOutButton_Click;
                    filterOutButton.Click += FilterOutButton_Click;
                }

                var confirmButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.confirmButton);

                if (confirmButton != null)
                {
                    confirmButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    confirmButton.Click -= ConfirmButton_Click;
                    confirmButton.Click += ConfirmButton_Click;
                }

                var orderCloseButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.orderCloseButton);

                if (orderCloseButton != null)
                {
                    orderCloseButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    orderCloseButton.Click -= OrderCloseButton_Click;
                    orderCloseButton.Click += OrderCloseButton_Click;
                }

                var selectButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.selectButton);

                if (selectButton != null)
                {
                    selectButton.Tag = JavaObjectWrapper<IPurchaseOrder>.Create(item);
                    selectButton.Click -= SelectButton_Click;
                    selectButton.Click += SelectButton_Click;
                }

                var lineView = holder.ItemView.FindViewById<View>(Resource.Id.lineView);
                if (lineView != null)
                {
                    // The accent strip takes its colour from the row's State.Branding, for headers
                    // and details alike. A row of neither type gets a GradientDrawable with no
                    // colour set.
                    GradientDrawable shape = new GradientDrawable();
                    var headerItem = item as PurchaseOrderModel;
                    if (headerItem != null)
                    {
                        shape.SetColor(headerItem.State.Branding.ListFirstAccentColor.GetColor());
                    }
                    else
                    {
                        var detailItem = item as PurchaseOrderDetailsModel;
                        if (detailItem != null)
                        {
                            shape.SetColor(detailItem.State.Branding.ListFirstAccentColor.GetColor());
                        }
                    }
                    // SetCornerRadii takes four x,y pairs in the order top-left, top-right,
                    // bottom-right, bottom-left, so only the two left corners are rounded, by 80
                    // pixels.
                    shape.SetCornerRadii(
                        new float[] { 80, 80, 
                                            0, 0, 
                                            0, 0, 
                                            80, 80 });

                    lineView.Background = shape;
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
            // This call sits after the try, so MvvmCross binding still runs when the wiring above
            // throws.
            base.OnBindViewHolder(holder, position);
        }

        /// <summary>
        /// Closes and forgets the open swipe row. It does nothing unless something calls it.
        /// </summary>
        public void OnScrolled()
        {
            if (selectedSwipeItem != null)
            {
                selectedSwipeItem.Close();
                selectedSwipeItem = null;
            }
        }

        private void Swipe_Closing(object sender, SwipeLayout.ClosingEventArgs e)
        {
            // Forgets the tracked row only when that same row starts closing. Closing any other
            // row leaves the tracking as it is.
            if (selectedSwipeItem != null && sender == selectedSwipeItem)
            {
                selectedSwipeItem = null;
            }
        }

        private void Swipe_Opened(object sender, SwipeLayout.OpenedEventArgs e)
        {
            // Opening a different row first closes the tracked one, so only the newest opened row
            // stays open and tracked.
            if (selectedSwipeItem != null && sender != selectedSwipeItem)
            {
                selectedSwipeItem.Close();
                selectedSwipeItem = null;
            }
            selectedSwipeItem = sender as SwipeLayout;
        }


        /// <summary>
        /// Acts only on detail rows. Like every button handler here, it expects
        /// button.Parent.Parent to be the row's SwipeLayout, and it logs and swallows any
        /// exception, including a failed cast when the nesting or Tag is not as expected.
        /// </summary>
        private void FilterOutButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item as PurchaseOrderDetailsModel;
                if (item != null)
                {
                    (button.Parent.Parent as SwipeLayout).Close();
                    // The position is taken before FilterOutCommand runs, because the list rebuilt
                    // after it may no longer hold this row.
                    var position = (ItemsSource as IList).IndexOf(item);
                    item.FilterOutCommand.Execute();
                    NotifyItemRemoved(position);
                    // When the parent is left with no details, ItemsSource also drops its header,
                    // which is taken to sit just above the removed row. For a header at 4 with its
                    // only detail at 5, rows 5 and then 4 are reported removed.
                    if (!item.Parent.PurchaseOrderDetails.Any())
                    {
                        NotifyItemRemoved(position - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// Detail rows only: runs GoodsReceiptCommand and then closes the swipe row. A header row's
        /// tag is ignored.
        /// </summary>
        private void GoodsReceiptLineButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item as PurchaseOrderDetailsModel;
                if (item != null) 
                {
                    item.GoodsReceiptCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// The edit button does different work per row type: GoodsReceiptCommand for a header,
        /// CreateIssueCommand for a detail.
        /// </summary>
        private void EditButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item;
                if (item is PurchaseOrderModel poHeaderItem)
                {
                    poHeaderItem.GoodsReceiptCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                }
                else if (item is PurchaseOrderDetailsModel poLineItem)
                {
                    poLineItem.CreateIssueCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// Header rows only. OrderCloseCommand runs before the swipe row closes.
        /// </summary>
        private void OrderCloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item as PurchaseOrderModel;
                if (item != null) 
                {
                    item.OrderCloseCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// Runs ConfirmCommand on whichever model type the row holds, then closes its swipe row.
        /// </summary>
        private void ConfirmButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item;
                if (item is PurchaseOrderModel poHeaderItem) 
                {
                    poHeaderItem.ConfirmCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                } 
                else if (item is PurchaseOrderDetailsModel poLineItem) 
                {
                    poLineItem.ConfirmCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                } 
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        /// <summary>
        /// Same shape as ConfirmButton_Click, but it runs SelectCommand.
        /// </summary>
        private void SelectButton_Click(object sender, EventArgs e)
        {
            try
            {
                var button = sender as RelativeLayout;
                var item = (button.Tag as JavaObjectWrapper<IPurchaseOrder>).Item;
                if (item is PurchaseOrderModel poHeaderItem) 
                {
                    poHeaderItem.SelectCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                } 
                else if (item is PurchaseOrderDetailsModel poLineItem) 
                {
                    poLineItem.SelectCommand.Execute();
                    (button.Parent.Parent as SwipeLayout).Close();
                } 
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
            }
        }

        private void Content_Click(object sender, EventArgs e)
        {
            // Line holds a marker for the last step reached and is logged with the stack trace if
            // the handler throws.
            int Line = 0;
            try
            {
                var layout = sender as LinearLayout; Line = 474;
                var item = (layout.Tag as JavaObjectWrapper<IPurchaseOrder>).Item;
                if (item != null) { Line = 479;
                    // While any swipe row is open, a tap only closes it and does not expand or
                    // collapse anything.
                    if (selectedSwipeItem != null)
                    {
                        selectedSwipeItem.Close();
                        selectedSwipeItem = null;
                    }
                    else
                    {
                        // Detail rows have no tap action beyond closing an open swipe row.
                        var poHeaderItem = item as PurchaseOrderModel;
                        if (poHeaderItem != null)
                        {
                            // The header keeps its position through the toggle, so its details
                            // occupy the rows right after it.
                            var position = PurchaseOrders.IndexOf(item);

                            // Toggling IsExpanded changes what ItemsSource returns, so the insert
                            // or remove notice must match the number of details the getter adds or
                            // drops. A header at 4 with 3 details inserts or removes rows 5 to 7.
                            Line = 489;poHeaderItem.IsExpanded = !poHeaderItem.IsExpanded;
                            if (poHeaderItem.IsExpanded)
                            {
                                if (poHeaderItem.PurchaseOrderDetails != null && poHeaderItem.PurchaseOrderDetails.Any())
                                {
                                    var count = poHeaderItem.PurchaseOrderDetails.Count; Line = 497;
                                    NotifyItemRangeInserted(position + 1, count);
                                }
                            }
                            else
                            {
                                if (poHeaderItem.PurchaseOrderDetails != null && poHeaderItem.PurchaseOrderDetails.Any())
                                {
                                    var count = poHeaderItem.PurchaseOrderDetails.Count; Line = 506;
                                    NotifyItemRangeRemoved(position + 1, count);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.SendLog(ex);
                Logger.Instance.SendLog($"PurchaseOrder.Content_Click() Line = {Line}", ex.StackTrace);
            }
        }


        /// <summary>
        /// viewType is a layout resource id from GetItemViewType. The view is inflated through the
        /// binding context and is not attached to parent.
        /// </summary>
        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
