/*
 * Picks a row layout for each item of a mixed list of form cells, event, backlog and audit items,
 * and plays a highlight animation on highlighted event rows. The view type returned by
 * GetItemViewType is itself a layout resource id, which InflateViewForHolder inflates with
 * binding. On each bind the holder's previous highlight subscription is dropped. A highlighted
 * EventItemHeader or EventItem then gets a PropertyChanged handler that clears the row's animation
 * once IsHightlighted turns false. The dictionary of unsubscribe actions, keyed by holder, is the
 * only state shared between binds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Droid
{
    public class CustomMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Needed to load the highlight animation resource in OnBindViewHolder.
        /// </summary>
        Context context;
        /// <summary>
        /// Holds at most one entry per holder, present only while that holder shows a highlighted
        /// item; each value detaches the exact handler the holder's last bind attached.
        /// </summary>
        private readonly Dictionary<AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, Action> highlightUnsubscribers = new Dictionary<AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, Action>();
        public CustomMvxRecyclerAdapter(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a type matching two checks gets the
        /// earlier layout. The returned value is also the layout id that InflateViewForHolder
        /// inflates, so each distinct layout is its own view type for recycling.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item is CellCustomValueCategory)
                return Resource.Layout.cell_value;
            if (item is CellSingleSelectCategory)
                return Resource.Layout.cell_selectList;
            if (item is CellMultiSelectCategory)
                return Resource.Layout.cell_multiSelectList;
            if (item is CellRichTextCategory)
                return Resource.Layout.cell_richText;
            if (item is CellDateTimeCategory)
                return Resource.Layout.cell_dateTime;
            if (item is CellCheckBoxCategory)
                return Resource.Layout.cell_CheckBox;
            if (item is CellQrcodeBarcodeCategory)
                return Resource.Layout.cell_QrcodeBarcode;
            if (item is CellInfoCategory)
                return Resource.Layout.cell_info;
            if (item is CellGridCategory)
                return Resource.Layout.cell_grid;
            if(item is EventItemHeader)
                return Resource.Layout.item_event_header;
            // An EventItem that is both IsWorkInProgress and IsNotSubmited gets the started
            // layout; any other EventItem gets the plain one.
            if (item is EventItem)
            {
                var eventItem = item as EventItem;
                if (eventItem.IsWorkInProgress && eventItem.IsNotSubmited)
                {
                    return Resource.Layout.item_event_startedWorkInProgress;
                }
                return Resource.Layout.item_event;
            }
            if (item is EventDetailsItem)
                return Resource.Layout.item_event_detail;
            if (item is BacklogDateEventItem)
                return Resource.Layout.item_backlog_event_header;
            if (item is BacklogHeaderEventItem)
                return Resource.Layout.item_backlog_hour_header;
            if (item is ActivityEventItem)
                return Resource.Layout.item_event_activity;
            if (item is AuditModel audit)
            {
                // Switch audits use their own layout whatever their status; other audits go by
                // status, with Open and InProgress each having a layout and any other status
                // falling to item_audit.
                if (audit.Type == AuditListType.Switch)
                    return Resource.Layout.item_audit_switch;
                if (audit.Status == AuditStatus.Open)
                    return Resource.Layout.item_audit_not_started;
                if (audit.Status == AuditStatus.InProgress)
                    return Resource.Layout.item_audit_in_progress;
                return Resource.Layout.item_audit;
            }
            if (item is AuditItemModel)
                return Resource.Layout.item_audit_attachments;
            if (item is string)
                return Resource.Layout.cell_category_title;
            // Items matching none of the types, including null, get the default cell.
            return Resource.Layout.cell_default;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            Action unsubscribe;
            // The handler left from this holder's previous bind is detached before the new item is
            // examined, which keeps the dictionary at one entry per holder.
            if (highlightUnsubscribers.TryGetValue(holder, out unsubscribe))
            {
                unsubscribe();
                highlightUnsubscribers.Remove(holder);
            }
            var item = GetItem(position);
            if (item is EventItemHeader headerItem)
            {
                if (headerItem.IsHightlighted)
                {
                    // A handler is added on every bind of a highlighted item and removed when the
                    // holder is bound again, so only the current item can clear this holder.
                    PropertyChangedEventHandler headerHandler = (s, e) => 
                    {
                        if(e.PropertyName == "IsHightlighted" && !headerItem.IsHightlighted)
                        {
                            holder.ItemView.ClearAnimation();
                        }
                    };
                    headerItem.PropertyChanged += headerHandler;
                    highlightUnsubscribers[holder] = () => headerItem.PropertyChanged -= headerHandler;
                    // The animation starts on every bind of a highlighted item, so a recycled row
                    // that scrolls back into view plays it again.
                    var highlightAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.item_header_highlight);
                    holder.ItemView.StartAnimation(highlightAnimation);
                }
            }
            else
            {
                // Reached only for items that are not EventItemHeader; an EventItem that is not
                // highlighted gets no handler and no animation.
                if(item is EventItem eventItem && eventItem.IsHightlighted)
                {
                    PropertyChangedEventHandler eventHandler = (s, e) =>
                    {
                        if (e.PropertyName == "IsHightlighted" && !eventItem.IsHightlighted)
                        {
                            holder.ItemView.ClearAnimation();
                        }
                    };
                    eventItem.PropertyChanged += eventHandler;
                    // As in the header branch, the closure captures this handler so that the next
                    // bind of the holder removes exactly it.
                    highlightUnsubscribers[holder] = () => eventItem.PropertyChanged -= eventHandler;
                    var highlightAnimation = AnimationUtils.LoadAnimation(context, Resource.Animation.item_header_highlight);
                    holder.ItemView.StartAnimation(highlightAnimation);
                }
            }
        }

        /// <summary>
        /// Inflates the layout whose id GetItemViewType returned, attaching the binding context so
        /// the layout's bindings work, without adding the view to parent, which RecyclerView does
        /// itself.
        /// </summary>
        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }
    }
}
