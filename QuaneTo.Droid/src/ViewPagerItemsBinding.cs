using System;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Rebuilds the media gallery pager, one page per media element, on each new list.
    /// </summary>
    public class ViewPagerItemsBinding : MvxAndroidTargetBinding
    {
        public ViewPagerItemsBinding(ViewPager viewPager) : base(viewPager)
        {
        }

        public override Type TargetType => typeof(ViewPager);

        protected override void SetValueImpl(object target, object value)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var viewPager = target as ViewPager;
            // Only a List of CellMedia is accepted; anything else leaves the pager as it was.
            var list = value as List<CellMedia>;
            if (activity is MvxFragmentActivity fragmentActivity && list != null)
            {
                viewPager.Adapter = new MediaElelmentAdapter(fragmentActivity.SupportFragmentManager, list);
            }
        }
    }
}
