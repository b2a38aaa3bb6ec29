/*
 * List adapter that shows ListPopupItem entries in a popup list, with one reusable cell per row.
 * The list can be swapped through UpdateList, which runs on the UI thread so the list change and
 * the change notification happen together on the thread the ListView reads from. Each row switches
 * between a title-only label and a title-with-subtitle layout, depending on whether the item has a
 * subtitle.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class ListPopupDialogAdapter : BaseAdapter<ListPopupItem>
    {
        Activity context;

        List<ListPopupItem> list;
        /// <summary>
        /// The list most recently passed in, so callers can map a clicked position back to the item
        /// actually shown.
        /// </summary>
        public List<ListPopupItem> List
        {
            get
            {
                return list;
            }
        }

        public ListPopupDialogAdapter(Activity context, List<ListPopupItem> list)
        {
			this.context = context;
			this.list = list;
        }

        public void UpdateList(List<ListPopupItem> list)
        {
            // Both the swap and NotifyDataSetChanged run on the UI thread because callers may
            // invoke this from a background task. The ListView must not see Count change before it
            // is notified.
            context.RunOnUiThread(() =>
            {
                this.list = list;
                NotifyDataSetChanged();
            });
        }

        public override ListPopupItem this[int position]
        {
			get
			{
                return list[position];
			}
        }

        public override int Count
        {
			get
			{
				return list.Count;
			}
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as the item id, so ids are not stable across list updates.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.popup_list_cell, null);
            }

            // Because cells are reused, both branches set the visibility of both layouts
            // explicitly. Otherwise a recycled cell could keep the state of an earlier item.
            if (string.IsNullOrEmpty(list[position].Subtitle))
            {
                // Invisible rather than Gone, so the hidden layout still takes up its space in the
                // cell.
                view.FindViewById<LinearLayout>(Resource.Id.popuplistcell_subtitle_layout).Visibility = Android.Views.ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.popuplistcell_title_only_label).Visibility = Android.Views.ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.popuplistcell_title_only_label).Text = list[position].Title;
            }
            else
            {
                view.FindViewById<LinearLayout>(Resource.Id.popuplistcell_subtitle_layout).Visibility = Android.Views.ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.popuplistcell_title_only_label).Visibility = Android.Views.ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.popuplistcell_title_label).Text = list[position].Title;
                view.FindViewById<TextView>(Resource.Id.popuplistcell_subtitle_label).Text = list[position].Subtitle;
            }

            return view;
        }

    }
}
