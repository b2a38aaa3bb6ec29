// Stand-in for Mono.Android's list widgets (Android.Widget.AdapterView, AbsListView, ListView) and the
// adapter contracts: they keep their adapter and raise item clicks when the host taps an item.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register("android/widget/Adapter", "", "Android.Widget.IAdapterInvoker")]
    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    [Register("android/widget/ListAdapter", "", "Android.Widget.IListAdapterInvoker")]
    public partial interface IListAdapter : IAdapter
    {
    }

    [Register("android/widget/AdapterView", DoNotGenerateAcw = true)]
    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        IOnItemClickListener onItemClickListener;

        protected abstract Java.Lang.Object RawAdapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IOnItemClickListener OnItemClickListener
        {
            get { return onItemClickListener; }
            set { onItemClickListener = value; }
        }

        /// <summary>The host's tap on item `position`.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            // Here the ItemClick event and the listener are kept apart, and both run on one tap;
            // in Mono.Android the event is carried by an OnItemClickListener, so setting the
            // listener and subscribing to the event replace each other.
            var handled = ItemClick != null || onItemClickListener != null;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            onItemClickListener?.OnItemClick(this, view, position, id);
            return handled;
        }

        [Register("android/widget/AdapterView$OnItemClickListener", "", "Android.Widget.AdapterView/IOnItemClickListenerInvoker")]
        public partial interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    [Register("android/widget/AdapterView", DoNotGenerateAcw = true)]
    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T Adapter { get; set; }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    [Register("android/widget/AbsListView", DoNotGenerateAcw = true)]
    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        [Register("android/widget/AbsListView$OnScrollListener", "", "Android.Widget.AbsListView/IOnScrollListenerInvoker")]
        public partial interface IOnScrollListener : IJavaObject
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);

            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }
    }

    [Register("android/widget/ListView", DoNotGenerateAcw = true)]
    public partial class ListView : AbsListView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override Java.Lang.Object RawAdapter
        {
            get { return adapter as Java.Lang.Object; }
            set { Adapter = value as IListAdapter; }
        }

        public override IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter is BaseAdapter oldAdapter && observer != null)
                {
                    oldAdapter.UnregisterDataSetObserver(observer);
                }
                adapter = value;
                // Only an adapter derived from BaseAdapter gets the observer, so any other
                // IListAdapter is laid out once here and not again when its data changes;
                // Android's ListView registers its observer on any adapter.
                observer = observer ?? new AdapterItemsObserver(this, () => adapter);
                (adapter as BaseAdapter)?.RegisterDataSetObserver(observer);
                AdapterItemsObserver.Relayout(this, adapter);
            }
        }

        AdapterItemsObserver observer;
    }
}
