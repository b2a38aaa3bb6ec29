/*
 * A RecyclerView that uses DespatchAdviceMvxRecyclerAdapter and passes every scroll event on to
 * that adapter, which closes any swiped-open row.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class DespatchAdviceMvxRecyclerView : MvxRecyclerView
    {
        /// <summary>
        /// This is set only by the two-argument constructor. With the other constructors it stays
        /// null, and scrolling forwards nothing.
        /// </summary>
        Action onScrolledAdapter;

        public DespatchAdviceMvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public DespatchAdviceMvxRecyclerView(Context context, IAttributeSet attrs) :
            base(context, attrs, 0, new DespatchAdviceMvxRecyclerAdapter())
        {
            // The adapter just handed to the base is read back here, so its OnScrolled can be
            // captured.
            var adapter = Adapter as DespatchAdviceMvxRecyclerAdapter;
            onScrolledAdapter = adapter.OnScrolled;
        }

        public DespatchAdviceMvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
        }

        public DespatchAdviceMvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) :
            base(context, attrs, defStyle, new DespatchAdviceMvxRecyclerAdapter())
        {
        }

        public override void OnScrolled(int dx, int dy)
        {
            base.OnScrolled(dx, dy);
            // The base scroll handling runs first; the adapter callback then runs only if it was
            // captured.
            onScrolledAdapter?.Invoke();
        }
    }
}
