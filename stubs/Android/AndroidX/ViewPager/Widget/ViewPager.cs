// Stand-in for AndroidX's ViewPager (AndroidX.ViewPager.Widget): a view group that keeps its adapter and
// current page and tells its listeners when the page changes.
using System;
using System.Collections.Generic;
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
        int currentItem;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public int OffscreenPageLimit { get; set; } = 1;

        public int CurrentItem
        {
            get { return currentItem; }
            set { SetCurrentItem(value, true); }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (item == currentItem)
            {
                return;
            }
            currentItem = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var listener in listeners.ToArray())
            {
                listener.OnPageSelected(item);
            }
        }

        public int PageMargin { get; set; }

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
