/*
 * Moves a ViewPager to the bound page index with a smooth scroll.
 */
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Droid.Target;
using System;

namespace QuaneTo.Droid
{
    public class ViewPagerIndexBinding : MvxAndroidTargetBinding
    {
        public ViewPagerIndexBinding(ViewPager viewPager) : base(viewPager)
        {
        }

        public override Type TargetType => typeof(ViewPager);

        protected override void SetValueImpl(object target, object value)
        {
            var viewPager = target as ViewPager;
            int pos = (int)value;
            // Passing true asks for an animated scroll; the pager itself limits the index to its
            // adapter's range.
            viewPager.SetCurrentItem(pos, true);
        }
    }
}
