/*
 * A swipeable RecyclerView adapter for despatch advices and their detail lines, flattened into one
 * row list. The ItemsSource getter rebuilds that list on every read, and DespatchAdvices,
 * ItemCount, GetItem and the click handlers all work from it. Reading the third row from the end
 * asks the last row's model to load the next page. Binding wires swipe and button handlers and
 * tags each control with its row's item, so clicks can run that item's commands and report row
 * inserts or removals. The selectedSwipeItem field ensures that only one row stays swiped open; a
 * new swipe, a scroll or a content tap closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidSwipeLayout;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using CrossLogger = QuaneTo.Core.Utils;
using SwipeLayout = AndroidSwipeLayout.SwipeLayout;

namespace QuaneTo.Droid
{
    public class DespatchAdviceMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// This is the row currently swiped open. It is set in Swipe_Opened and cleared when that
        /// row closes, on scroll, or on a content tap.
        /// </summary>
        SwipeLayout selectedSwipeItem;

        /// <summary>
        /// Each access rebuilds the flattened list through the ItemsSource getter, so every call
        /// returns a new snapshot.
        /// </summary>
        List<IDespatchAdvice> DespatchAdvices => ItemsSource.Cast<IDespatchAdvice>().ToList();

        /// <summary>
        /// Only DespatchAdviceModel entries are kept, and only those with at least one detail whose
        /// Item is not hidden. An expanded header is followed by all of its details. Example:
        /// header H is expanded with details d1 and d2, one of them visible, giving [H, d1, d2]. If
        /// both were hidden, H and its details would be dropped.
        /// </summary>
        public override IEnumerable ItemsSource
        {
            get {
                var items = new List<IDespatchAdvice>();
                if (base.ItemsSource != null)
                {
                    foreach (var item in base.ItemsSource)
                    {
                        var dam = item as DespatchAdviceModel;
                        if (dam != null && dam.DespatchAdviceDetails.Any(x => x.Item.IsHidden == false))
                        {
                            items.Add(item as IDespatchAdvice);
                            if (dam.IsExpanded)
                            {
                                items.AddRange(dam.DespatchAdviceDetails);
                            }
                        }
                    }
                }

                return items;
            }

            set { base.ItemsSource = value; }
        }

        public DespatchAdviceMvxRecyclerAdapter() { }

        public DespatchAdviceMvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        { }

        public DespatchAdviceMvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }
        

        public override int ItemCount => DespatchAdvices.Count;

        /// <summary>
        /// The view type is the layout id for a header row or a detail row. Any other item maps to
        /// the empty layout.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item is DespatchAdviceModel)
            {
                return Resource.Layout._DespatchAdviceMvxRecyclerView_ItemTemplate;
            }

            if (item is DespatchAdviceDetailsModel)
            {
                   return Resource.Layout._DespatchAdviceItemMvxRecyclerView_ItemTemplate;
            }

            return Resource.Layout.item_empty_layout;
        }

        /// <summary>
        /// GetItemViewType also goes through here, so the paging check runs on view-type lookups as
        /// well as binds. Example: with 20 rows, reading position 17 triggers paging.
        /// </summary>
        public override object GetItem(int position)
        {
            try
            {
                if (position == ItemCount - 3)
                {
                    // Paging is driven by the last row. A header uses its own HasNextPage; a
                    // detail uses its Parent's, then runs its own LoadNextPageCommand.
                    var lastItem = DespatchAdvices.LastOrDefault();
                    if (lastItem != null)
                    {
                        var dam = lastItem as DespatchAdviceModel;
                        if (dam != null && dam.HasNextPage)
                        {
                            dam.LoadNextPageCommand.Execute();
                        }
                        else
                        {
                            var dadm = lastItem as DespatchAdviceDetailsModel;
                            if (dadm != null && dadm.Parent.HasNextPage)
                            {
                                dadm.LoadNextPageCommand.Execute();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Paging failures are only logged, and the requested row is still returned.
                CrossLogger.Logger.Instance.SendLog(ex, DataAccess.LogType.ERROR);
            }

            return DespatchAdvices[position];
        }

        /// <summary>
        /// Every handler is removed before it is added, so recycled holders keep one subscription
        /// each. Each control's Tag wraps the bound item, and the click handlers read the item back
        /// from that Tag.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // ElementAtOrDefault yields null past the end, so the Tags can carry null.
                var item = DespatchAdvices.ElementAtOrDefault(position);

                var swipe = holder.ItemView.FindViewById<SwipeLayout>(Resource.Id.swipe);
                if (swipe != null)
                {
                    swipe.Opened -= Swipe_Opened;
                    swipe.Opened += Swipe_Opened;
                    swipe.Closing -= Swipe_Closing;
                    swipe.Closing += Swipe_Closing;
                }

                var lContentLayout = holder.ItemView.FindViewById<LinearLayout>(Resource.Id._DespatchAdviceMvxRecyclerView_ContentLayout);
                if (lContentLayout != null)
                {
                    lContentLayout.Tag = JavaObjectWrapper<IDespatchAdvice>.Create(item);
                    lContentLayout.Click -= Content_Click;
                    lContentLayout.Click += Content_Click;
                }

                var lEditButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.lEditButton);
                if (lEditButton != null)
                {
                    lEditButton.Tag = JavaObjectWrapper<IDespatchAdvice>.Create(item);
                    lEditButton.Click -= EditButton_Click;
                    lEditButton.Click += EditButton_Click;
                }
                
                var lFilterOutButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.lFilterOutButton);
                if (lFilterOutButton != null)
                {
                    lFilterOutButton.Tag = JavaObjectWrapper<IDespatchAdvice>.Create(item);
                    lFilterOutButton.Click -= FilterOutButton_Click;
                    lFilterOutButton.Click += FilterOutButton_Click;
                }
                
                var lConfirmButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.lConfirmButton);
                if (lConfirmButton != null)
                {
                    lConfirmButton.Tag = JavaObjectWrapper<IDespatchAdvice>.Create(item);
                    lConfirmButton.Click -= ConfirmButton_Click;
                    lConfirmButton.Click += ConfirmButton_Click;
                }
                
                var lSelectButton = holder.ItemView.FindViewById<RelativeLayout>(Resource.Id.lSelectButton);
                if (lSelectButton != null)
                {
                    lSelectButton.Tag = JavaObjectWrapper<IDespatchAdvice>.Create(item);
                    lSelectButton.Click -= SelectButton_Click;
                    lSelectButton.Click += SelectButton_Click;
                }

                var vListTypeBackgroundColor = holder.ItemView.FindViewById<View>(Resource.Id.vListTypeBackgroundColor);
                if (vListTypeBackgroundColor != null)
                {
                    Android.Graphics.Drawables.GradientDrawable drawable = new Android.Graphics.Drawables.GradientDrawable();
                    // The accent colour comes from the row model's branding. For any other item
                    // type, the drawable keeps its default colour.
                    if (item is DespatchAdviceModel dam)
                    {
                        drawable.SetColor((int)dam.State.Branding.ListFirstAccentColor.GetColor());
                    }
                    else if(item is DespatchAdviceDetailsModel dadm)
                    {
                        drawable.SetColor((int)dadm.State.Branding.ListFirstAccentColor.GetColor());
                    }
                    // Corner radii are given as x/y pairs for top-left, top-right, bottom-right
                    // and bottom-left. Only the left corners are rounded, at 80 px.
                    drawable.SetCornerRadii(new float[] {
                        80f, 80f,
                        0f, 0f,
                        0f, 0f,
                        80f, 80f });
                    vListTypeBackgroundColor.Background = drawable;
                }
            }
            catch (Exception ex)
            {
                // Errors while wiring the row are logged, and base binding still runs afterwards.
                CrossLogger.Logger.Instance.SendLog(ex, DataAccess.LogType.ERROR);
            }

            base.OnBindViewHolder(holder, position);
        }

        /// <summary>
        /// DespatchAdviceMvxRecyclerView calls this on every scroll, so any open swipe row shuts as
        /// the list moves.
        /// </summary>
        public void OnScrolled()
        {
            if (selectedSwipeItem != null)
            {
                selectedSwipeItem.Close();
                selectedSwipeItem = null;
            }
        }

        void Swipe_Closing(object sender, SwipeLayout.ClosingEventArgs e)
        {
            // Only the tracked row clears the field, so a different row closing does not lose
            // track of the open one.
            if (selectedSwipeItem != null && sender == selectedSwipeItem)
            {
                selectedSwipeItem = null;
            }
        }

        void Swipe_Opened(object sender, SwipeLayout.OpenedEventArgs e)
        {
            // Opening a second row closes the first, which keeps at most one row open.
            if (selectedSwipeItem != null && sender != selectedSwipeItem)
            {
                selectedSwipeItem.Close();
                selectedSwipeItem = null;
            }
            selectedSwipeItem = sender as SwipeLayout;
        }
        
        void FilterOutButton_Click(object sender, EventArgs e)
        {
            var relativeLayout = sender as RelativeLayout;
            // Only detail rows can be filtered out. A header Tag yields null here, and nothing
            // happens.
            var item = (relativeLayout.Tag as JavaObjectWrapper<IDespatchAdvice>).Item as DespatchAdviceDetailsModel;
            if (item != null)
            {
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
                // The index is taken before the command runs, while the row is still in the
                // flattened list.
                var itemIndex = (ItemsSource as IList).IndexOf(item);
                item.FilterOutCommand.Execute();
                NotifyItemRemoved(itemIndex);
                // Details sit right after their header. When no details remain, the header at
                // itemIndex - 1 is reported removed too.
                if (item.Parent.DespatchAdviceDetails.Any() == false)
                {
                    NotifyItemRemoved(itemIndex - 1);
                }
            }
        }
        
        /// <summary>
        /// A header row runs GoodsReceiptCommand and a detail row runs CreateIssueCommand. The
        /// button's grandparent is then closed as the swipe layout.
        /// </summary>
        void EditButton_Click(object sender, EventArgs e)
        {
            var relativeLayout = sender as RelativeLayout;
            var item = (relativeLayout.Tag as JavaObjectWrapper<IDespatchAdvice>).Item;
            if (item is DespatchAdviceModel dam)
            {
                dam.GoodsReceiptCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
            else if (item is DespatchAdviceDetailsModel dadm)
            {
                dadm.CreateIssueCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
        }
        
        /// <summary>
        /// This runs the row item's ConfirmCommand for either row type, then closes the swipe.
        /// </summary>
        void ConfirmButton_Click(object sender, EventArgs e)
        {
            var relativeLayout = sender as RelativeLayout;
            var item = (relativeLayout.Tag as JavaObjectWrapper<IDespatchAdvice>).Item;
            if (item is DespatchAdviceModel dam)
            {
                dam.ConfirmCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
            else if (item is DespatchAdviceDetailsModel dadm)
            {
                dadm.ConfirmCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
        }
        
        /// <summary>
        /// This runs the row item's SelectCommand for either row type, then closes the swipe.
        /// </summary>
        void SelectButton_Click(object sender, EventArgs e)
        {
            var relativeLayout = sender as RelativeLayout;
            var item = (relativeLayout.Tag as JavaObjectWrapper<IDespatchAdvice>).Item;
            if (item is DespatchAdviceModel dam)
            {
                dam.SelectCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
            else if (item is DespatchAdviceDetailsModel dadm)
            {
                dadm.SelectCommand.Execute();
                (relativeLayout.Parent.Parent as SwipeLayout).Close();
            }
        }

        void Content_Click(object sender, EventArgs e)
        {
            // lineNumber records the last step reached, and the catch block logs it.
            var lineNumber = 0;
            try
            {
                var layout = sender as LinearLayout;

                lineNumber = 360;
                var item = (layout.Tag as JavaObjectWrapper<IDespatchAdvice>).Item;
                if (item != null)
                {
                    lineNumber = 365;
                    // While a row is swiped open, a tap only closes it and does not toggle
                    // expansion.
                    if (selectedSwipeItem != null)
                    {
                        selectedSwipeItem.Close();
                        selectedSwipeItem = null;
                    }
                    else
                    {
                        if (item is DespatchAdviceModel dam)
                        {
                            // The index is read before the toggle. The header's position does not
                            // depend on its own expansion, since its details follow it.
                            var itemIndex = DespatchAdvices.IndexOf(item);

                            lineNumber = 375;
                            // Flipping IsExpanded changes what the ItemsSource getter returns. The
                            // notification below has to match that change. Example: a header at
                            // index 2 with 3 details inserts or removes rows 3 to 5.
                            dam.IsExpanded = !dam.IsExpanded;
                            if (dam.IsExpanded)
                            {
                                if ((dam.DespatchAdviceDetails != null) &&  dam.DespatchAdviceDetails.Any())
                                {
                                    int itemCount = dam.DespatchAdviceDetails.Count;
                                    lineNumber = 383;
                                    NotifyItemRangeInserted(itemIndex + 1, itemCount);
                                }
                            }
                            else
                            {
                                if ((dam.DespatchAdviceDetails != null) &&  dam.DespatchAdviceDetails.Any())
                                {
                                    int itemCount = dam.DespatchAdviceDetails.Count;
                                    lineNumber = 392;
                                    NotifyItemRangeRemoved(itemIndex + 1, itemCount);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                CrossLogger.Logger.Instance.SendLog(ex, DataAccess.LogType.ERROR);
                // A second log entry carries the recorded step and the stack trace.
                CrossLogger.Logger.Instance.SendLog(string.Format("DespatchAdvice.Content_Click() Line = {0}", lineNumber), ex.StackTrace, DataAccess.LogType.ERROR);
            }
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            // The view type is a layout id, so it is inflated directly with binding support.
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
