/*
 * A RecyclerView bound through MvvmCross that lists contact filter groups. Its layout-inflation
 * constructor installs a ContactsFilterListViewAdapter, which flattens the groups and their
 * contacts into rows.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class ContactsFilterListView : MvxRecyclerView
    {
        public ContactsFilterListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// This is the constructor called when the view is inflated from layout XML. It passes
        /// default style 0 and a new grouping adapter to the base.
        /// </summary>
        public ContactsFilterListView(Context context, IAttributeSet attrs) :
            base(context, attrs, 0, new ContactsFilterListViewAdapter())
        {
        }

        public ContactsFilterListView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
        }

        public ContactsFilterListView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) :
            base(context, attrs, defStyle, new ContactsFilterListViewAdapter())
        {
        }
    }
}
