/*
 * RecyclerView subclass whose XML and adapter-taking constructors install a
 * ProcessMvxRecyclerAdapter, so process lists declared in layouts get the flattening, expandable
 * adapter.
 */
using System;
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using MvvmCross.Binding.Droid;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.UI;
using Cheesebaron.MvxPlugins.Connectivity;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class ProcessMvxRecyclerView : MvxRecyclerView
    {
        public ProcessMvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        /// <summary>
        /// Constructor used when inflating from XML; it supplies the custom adapter with default
        /// style 0.
        /// </summary>
        public ProcessMvxRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs, 0, new ProcessMvxRecyclerAdapter())
        {
        }
        /// <summary>
        /// This overload leaves the choice of adapter to the base class.
        /// </summary>
        public ProcessMvxRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }
        /// <summary>
        /// Any adapter passed in is ignored and replaced with a new ProcessMvxRecyclerAdapter.
        /// </summary>
        public ProcessMvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new ProcessMvxRecyclerAdapter())
        {
        }
    }
}
