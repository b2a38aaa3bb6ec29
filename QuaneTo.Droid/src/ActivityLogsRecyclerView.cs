/*
 * Activity log list that builds an ActivityLogsRecyclerAdapter in its two- and four-argument
 * constructors. The four-argument constructor ignores the adapter it is given and always creates a
 * new ActivityLogsRecyclerAdapter.
 */
using System;
using QuaneTo.Core;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace QuaneTo.Droid
{
    public class ActivityLogsRecyclerView : MvxRecyclerView
    {
        public ActivityLogsRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer){}

        public ActivityLogsRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs, 0, new ActivityLogsRecyclerAdapter())
        {
        }
        /// <summary>
        /// This overload supplies no ActivityLogsRecyclerAdapter and leaves the adapter to the base
        /// constructor.
        /// </summary>
        public ActivityLogsRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {}
        public ActivityLogsRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle, MvvmCross.Droid.Support.V7.RecyclerView.IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new ActivityLogsRecyclerAdapter())
        {}
    }
}
