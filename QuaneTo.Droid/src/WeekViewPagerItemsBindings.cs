/*
 * Replaces a ViewPager's week pages whenever a List<WeekItem> is bound. It removes every
 * WeekItemFragment from the current top activity's support fragment manager. For a non-empty list
 * it then installs a WeekViewPagerAdapter filled through SetData, which also receives the pager's
 * page-change events.
 */
using System;
using System.Collections.Generic;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using AndroidX.ViewPager.Widget;

namespace QuaneTo.Droid
{
	public class WeekViewPagerItemsBindings : MvxAndroidTargetBinding
	{
		public WeekViewPagerItemsBindings(ViewPager viewPager) : base(viewPager)
		{
		}

		public override Type TargetType => typeof(ViewPager);

		protected override void SetValueImpl(object target, object value)
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var viewPager = target as ViewPager;
			// Keeps up to six pages on each side of the current one alive, twice the month pager's
			// limit.
			viewPager.OffscreenPageLimit = 6;
			// Any value other than a List<WeekItem> becomes null, so the old fragments are removed
			// but the pager keeps its current adapter.
			var list = value as List<WeekItem>;
            if (activity is MvxFragmentActivity fragmentActivity)
			{
				var fragments = fragmentActivity.SupportFragmentManager.Fragments;
                if (fragments != null)
                {
                    var transaction = fragmentActivity.SupportFragmentManager.BeginTransaction();
                    foreach (var frag in fragments)
                    {
                        if (frag is WeekItemFragment)
                            transaction.Remove(frag);
                    }
                    // CommitAllowingStateLoss lets the removal go through even after the activity
                    // has saved its state, where Commit would throw.
                    transaction.CommitAllowingStateLoss();
                }

                if (list != null && list.Count > 0)
                {
                    var adapter = new WeekViewPagerAdapter(fragmentActivity.SupportFragmentManager);
                    adapter.SetData(list, list.Count);
                    viewPager.Adapter = adapter;
                    viewPager.SetOnPageChangeListener(adapter);
                }
            }
        }
	}
}
