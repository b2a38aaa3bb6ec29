/*
 * Lets a layout declare an MvxRecyclerView whose two-argument and four-argument constructors
 * install an ActivityAssignedIssueRecyclerAdapter, while the three-argument one keeps the base
 * view's default adapter.
 */
using System;
using Android.Content;
using Android.Util;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class ActivityAssignedIssueRecyclerView : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView
    {
        public ActivityAssignedIssueRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public ActivityAssignedIssueRecyclerView(Android.Content.Context context, IAttributeSet attrs) :
        base(context, attrs, 0, new ActivityAssignedIssueRecyclerAdapter())
        {
        }

        public ActivityAssignedIssueRecyclerView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// The adapter argument is replaced with a new ActivityAssignedIssueRecyclerAdapter before
        /// it reaches the base constructor.
        /// </summary>
        public ActivityAssignedIssueRecyclerView(Android.Content.Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter) :
            base(context, attrs, defStyle, new ActivityAssignedIssueRecyclerAdapter())
        {
        }
    }
}
