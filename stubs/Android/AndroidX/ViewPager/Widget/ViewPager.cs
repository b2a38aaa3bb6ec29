// Stand-in for AndroidX's ViewPager (AndroidX.ViewPager.Widget): a view group that keeps its adapter and
// current page, has its adapter make the pages within OffscreenPageLimit of the current one (as Android
// lays them out) and tells its listeners when the page changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    [Register("androidx/viewpager/widget/ViewPager", DoNotGenerateAcw = true)]
    public partial class ViewPager : ViewGroup
    {
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        PagerAdapter adapter;
        int currentItem;
        int offscreenPageLimit = 1;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>A new adapter's pages are made at once, from the first page; the old adapter's go.</summary>
        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                    foreach (var page in pages)
                    {
                        adapter.DestroyItem(this, page.Key, page.Value);
                    }
                    pages.Clear();
                }
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                    Populate();
                }
            }
        }

        public int OffscreenPageLimit
        {
            get { return offscreenPageLimit; }
            set
            {
                offscreenPageLimit = Math.Max(1, value);
                Populate();
            }
        }

        public int CurrentItem
        {
            get { return currentItem; }
            set { SetCurrentItem(value, true); }
        }

        /// <summary>
        /// Unlike AndroidX, which clamps item into 0..Count-1 and ignores the call when there is no
        /// adapter or no page, this stub stores any item as given, and smoothScroll changes
        /// nothing.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (item == currentItem)
            {
                return;
            }
            currentItem = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // Only OnPageSelected is ever called here; AndroidX also calls OnPageScrolled and
            // OnPageScrollStateChanged while a page moves.
            foreach (var listener in listeners.ToArray())
            {
                listener.OnPageSelected(item);
            }
        }

        /// <summary>Pages the adapter no longer holds (PositionNone) go; the current page stays within the count.</summary>
        void OnDataSetChanged(object sender, EventArgs e)
        {
            foreach (var page in pages.Where(p => adapter.GetItemPosition(p.Value) == PagerAdapter.PositionNone).ToList())
            {
                adapter.DestroyItem(this, page.Key, page.Value);
                pages.Remove(page.Key);
            }
            currentItem = Math.Max(0, Math.Min(currentItem, adapter.Count - 1));
            Populate();
        }

        /// <summary>Makes the pages within OffscreenPageLimit of the current one and lets the others go.</summary>
        void Populate()
        {
            if (adapter == null)
            {
                return;
            }
            var first = Math.Max(0, currentItem - offscreenPageLimit);
            var last = Math.Min(adapter.Count - 1, currentItem + offscreenPageLimit);
            foreach (var page in pages.Where(p => p.Key < first || p.Key > last).ToList())
            {
                adapter.DestroyItem(this, page.Key, page.Value);
                pages.Remove(page.Key);
            }
            for (var position = first; position <= last; position++)
            {
                if (!pages.ContainsKey(position))
                {
                    pages[position] = adapter.InstantiateItem(this, position);
                }
            }
        }

        public int PageMargin { get; set; }

        /// <summary>
        /// AndroidX keeps this listener apart from those added with AddOnPageChangeListener; here
        /// it drops them all and becomes the only one.
        /// </summary>
        public void SetOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Clear();
            listeners.Add(listener);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener)
        {
            listeners.Remove(listener);
        }

        [Register("androidx/viewpager/widget/ViewPager$OnPageChangeListener", "", "AndroidX.ViewPager.Widget.ViewPager/IOnPageChangeListenerInvoker")]
        public partial interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);

            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}
