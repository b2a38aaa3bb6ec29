// Stand-in for Mono.Android's Android.Views.LayoutInflater. There are no compiled layouts: a layout
// becomes an empty frame whose views are made when code looks them up by id. CreateLayoutView lets a
// later part of the stand-in build a layout's root from the layout's own description.
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    [Register("android/view/LayoutInflater", DoNotGenerateAcw = true)]
    public partial class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = null;
            CreateLayoutView(Context, resource, ref view);
            if (view == null)
            {
                view = new FrameLayout(Context);
            }
            view.LayoutResource = resource;
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        partial void CreateLayoutView(Context context, int resource, ref View view);
    }

    public partial class View
    {
        /// <summary>The layout resource this view was inflated from (0 when it was made in code).</summary>
        public int LayoutResource { get; internal set; }
    }
}
