/*
 * Replaces a ViewPager's month pages whenever a List<MonthItem> is bound. It removes every
 * MonthItemFragment from the current top activity's support fragment manager. For a non-empty list
 * it then installs a MonthViewPagerAdapter filled through SetData, which also receives the pager's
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
	public class MonthsViewPagerItemsBindings : MvxAndroidTargetBinding
	{
		public MonthsViewPagerItemsBindings(ViewPager viewPager) : base(viewPager)
		{
		}

		public override Type TargetType => typeof(ViewPager);

		protected override void SetValueImpl(object target, object value)
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var viewPager = target as ViewPager;
			viewPager.OffscreenPageLimit = 3;
			// Only a List<MonthItem> is accepted; any other value becomes null, so the old
			// fragments are removed but the pager keeps its current adapter.
			var list = value as List<MonthItem>;
            if (activity is MvxFragmentActivity fragmentActivity)
            {
                var fragments = fragmentActivity.SupportFragmentManager.Fragments;
                if (fragments != null)
                {
                    var transaction = fragmentActivity.SupportFragmentManager.BeginTransaction();
                    foreach (var frag in fragments)
                    {
                        if (frag is MonthItemFragment)
                            transaction.Remove(frag);
                    }
                    // CommitAllowingStateLoss lets the removal go through even after the activity
                    // has saved its state, where Commit would throw.
                    transaction.CommitAllowingStateLoss();
                }

                if (list != null && list.Count > 0)
                {
                    var adapter = new MonthViewPagerAdapter(fragmentActivity.SupportFragmentManager);
                    // The count passed alongside the list always equals the list's own size here.
                    adapter.SetData(list, list.Count);
                    viewPager.Adapter = adapter;
                    viewPager.SetOnPageChangeListener(adapter);
                }
            }
        }
	}
}
