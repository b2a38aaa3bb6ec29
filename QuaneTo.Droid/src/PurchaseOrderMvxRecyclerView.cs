using System;
using Android.Content;
using Android.Util;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Recycler view for purchase orders: its rows are PurchaseOrderMvxRecyclerAdapter's headers
    /// and lines. On every scroll it forwards to the adapter so an open swipe row gets closed.
    /// </summary>
    public class PurchaseOrderMvxRecyclerView : MvxRecyclerView
    {
        Action onScrolledAdapter;

        public PurchaseOrderMvxRecyclerView(Context context, IAttributeSet attrs) :
            base(context, attrs, 0, new PurchaseOrderMvxRecyclerAdapter())
        {
            var adapter = Adapter as PurchaseOrderMvxRecyclerAdapter;
            onScrolledAdapter = adapter.OnScrolled;
        }

        public override void OnScrolled(int dx, int dy)
        {
            base.OnScrolled(dx, dy);
            onScrolledAdapter?.Invoke();
        }
    }
}
