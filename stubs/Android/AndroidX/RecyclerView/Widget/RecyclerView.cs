// Stand-in for AndroidX's RecyclerView (AndroidX.RecyclerView.Widget): with no screen to fill it lays out
// every item: once it gets an adapter (after the UI loop's current work), or when the adapter reports a
// change, it asks the adapter for a view holder per position, binds it and holds its item view as a
// child, so the host can reach each item.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    [Register("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
    public partial class RecyclerView : ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }


        public bool HasFixedSize { get; set; }

        /// <summary>RecyclerView's onDraw is public in Java.</summary>
        public new virtual void OnDraw(Android.Graphics.Canvas c)
        {
        }

        public virtual void OnScrolled(int dx, int dy)
        {
        }
        public bool NestedScrollingEnabled { get; set; } = true;
        /// <summary>
        /// The layout manager is only stored; Relayout never consults it, whereas AndroidX places
        /// children through it.
        /// </summary>
        public LayoutManager GetLayoutManager() => layoutManager;

        LayoutManager layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
        }

        public virtual Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
            {
                this.adapter.Attached.Remove(this);
            }
            this.adapter = adapter;
            adapter?.Attached.Add(this);
            // Laid out on the next pass, as on Android: a view made from a layout gets its adapter's
            // items from its bindings first.
            Android.App.AndroidSystem.Post(Relayout);
        }

        public IReadOnlyList<ViewHolder> ViewHolders => holders.ToArray();

        public ViewHolder FindViewHolderForAdapterPosition(int position)
        {
            return position >= 0 && position < holders.Count ? holders[position] : null;
        }

        /// <summary>
        /// Does nothing here; AndroidX scrolls the given position into view.
        /// </summary>
        public void ScrollToPosition(int position)
        {
        }

        public void SmoothScrollToPosition(int position)
        {
        }

        public void AddItemDecoration(ItemDecoration decor)
        {
        }

        /// <summary>
        /// The listener is kept nowhere, so it is never called; AndroidX calls it as the list
        /// scrolls.
        /// </summary>
        public void AddOnScrollListener(OnScrollListener listener)
        {
        }

        internal void Relayout()
        {
            Android.App.AndroidSystem.RunOnUiThread(() =>
            {
                RemoveAllViews();
                holders.Clear();
                if (adapter == null)
                {
                    return;
                }
                for (int position = 0; position < adapter.ItemCount; position++)
                {
                    var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                    holder.Position = position;
                    adapter.OnBindViewHolder(holder, position);
                    holders.Add(holder);
                    if (holder.ItemView != null && holder.ItemView.Parent == null)
                    {
                        AddView(holder.ItemView);
                    }
                }
            });
        }

        [Register("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
        public abstract partial class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Attached = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public virtual bool HasStableIds { get; set; }

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>
            /// Relayout calls the two-argument overload directly, so an override of this one is not
            /// reached here; AndroidX binds through this overload.
            /// </summary>
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads)
            {
                OnBindViewHolder(holder, position);
            }

            void Changed()
            {
                foreach (var view in Attached.ToArray())
                {
                    view.Relayout();
                }
            }

            /// <summary>
            /// Every notification rebuilds all holders from scratch; AndroidX updates only the
            /// named range and reuses holders.
            /// </summary>
            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();
        }

        [Register("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; set; }
            internal int Position { get; set; } = -1;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int BindingAdapterPosition => Position;
            /// <summary>
            /// Relayout does not set this, so it keeps its default; AndroidX gives the view type
            /// the holder was created for.
            /// </summary>
            public int ItemViewType { get; internal set; }
        }

        [Register("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
        public abstract partial class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }
        }

        [Register("androidx/recyclerview/widget/RecyclerView$ItemDecoration", DoNotGenerateAcw = true)]
        public abstract partial class ItemDecoration : Java.Lang.Object
        {
        }

        [Register("androidx/recyclerview/widget/RecyclerView$OnScrollListener", DoNotGenerateAcw = true)]
        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }
    }

    [Register("androidx/recyclerview/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
    }

    [Register("androidx/recyclerview/widget/GridLayoutManager", DoNotGenerateAcw = true)]
    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }
}

namespace Android.Views
{
    public partial class View
    {
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }

        /// <summary>Moves the view's content (the host's scroll); listeners hear of the change.</summary>
        public void ScrollTo(int x, int y)
        {
            // Fires the event even when x and y equal the current scroll; Android changes the
            // scroll and notifies only when a value differs.
            var oldX = ScrollX;
            var oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, x, y, oldX, oldY));
        }

        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

        public partial class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                V = v;
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }
}
