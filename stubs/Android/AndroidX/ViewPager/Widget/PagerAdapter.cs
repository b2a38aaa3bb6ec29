// Stand-in for AndroidX's pager adapters (AndroidX.ViewPager.Widget.PagerAdapter and
// AndroidX.Fragment.App.FragmentStatePagerAdapter): the pager keeps its adapter; a fragment pager adapter
// hands out the fragment for a page.
using System;
using Android.Runtime;

namespace AndroidX.ViewPager.Widget
{
    [Register("androidx/viewpager/widget/PagerAdapter", DoNotGenerateAcw = true)]
    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler DataSetChanged;

        public abstract int Count { get; }

        public virtual int GetItemPosition(Java.Lang.Object @object) => -1;

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class ViewPager
    {
        PagerAdapter adapter;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; }
        }
    }
}

namespace AndroidX.Fragment.App
{
    [Register("androidx/fragment/app/FragmentStatePagerAdapter", DoNotGenerateAcw = true)]
    public abstract partial class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            FragmentManager = fm;
        }

        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected FragmentManager FragmentManager { get; }

        public abstract Fragment GetItem(int position);

        public virtual void DestroyItem(Android.Views.ViewGroup container, int position, Java.Lang.Object @object)
        {
        }
    }
}
