// Stand-in for AndroidX's pager adapters (AndroidX.ViewPager.Widget.PagerAdapter and
// AndroidX.Fragment.App.FragmentStatePagerAdapter): the pager asks its adapter for its pages; a fragment
// pager adapter adds the fragment of a page to the pager, and removes it when the page goes.
using System;
using Android.App;
using Android.Runtime;
using Android.Views;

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

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        /// <summary>Makes the page at the position in the pager; what it answers stands for the page.</summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            DestroyItem((View)container, position, @object);
        }

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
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

        /// <summary>The page's fragment, added with the pager as its container.</summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            AndroidSystem.RunOnUiThread(() => FragmentManager.Stack.Add(container.Id, fragment, null, container));
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            FragmentManager.BeginTransaction().Remove((Fragment)@object).CommitAllowingStateLoss();
        }
    }
}
