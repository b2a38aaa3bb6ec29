/*
 * Binds audit items in a RecyclerView, keeping only those whose IsVisible is true and inflating
 * every row from one layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class AuditDetailsListAdapter : MvxRecyclerAdapter
    {
        Context context;

        public override IEnumerable ItemsSource
        {
            get => base.ItemsSource;
            set
            {
                // Only a List<AuditItemModel> is filtered, into a new list; a value of any other
                // type leaves null as the source. The filtered list is fixed at assignment, so
                // later IsVisible changes appear only after the source is reassigned.
                List<AuditItemModel> filteredItemsSource = (value as IList) as List<AuditItemModel>;
                if (filteredItemsSource != null)
                {
                    filteredItemsSource = filteredItemsSource.Where(x => x.IsVisible).ToList();
                }
                base.ItemsSource = filteredItemsSource;
            }
        }

        public AuditDetailsListAdapter(Context context)
        {
            this.context = context;
        }

        public override int GetItemViewType(int position)
        {
            return 2131493074;
        }

        protected override Android.Views.View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }
    }
}
