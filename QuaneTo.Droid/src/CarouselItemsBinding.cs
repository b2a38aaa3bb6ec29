/*
 * Rebuilds a ViewPager's carousel each time the bound collection of CellMedia is set. It looks up
 * the current top activity, widens the pager's offscreen range and pulls pages together with a
 * negative margin. It then removes every CarouselItemFragment from the activity's support fragment
 * manager and installs a new CarouselViewPagerAdapter built from a list copy of the collection.
 * Any exception is logged and swallowed.
 */
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using QuaneTo.DataAccess;
using AndroidX.ViewPager.Widget;
using Galnolio.MvvmCross.Logger;
using Log = QuaneTo.Core.Utils.Logger;

namespace QuaneTo.Droid
{
	class CarouselItemsBinding : MvxAndroidTargetBinding
	{
		public CarouselItemsBinding(ViewPager viewPager) : base(viewPager)
		{
		}

		public override Type TargetType => typeof(ViewPager);

		protected override void SetValueImpl(object target, object value)
		{
			try
			{
				var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
				var viewPager = target as ViewPager;
				viewPager.OffscreenPageLimit = 3;
				// A margin of minus half the display width makes neighbouring pages overlap; a
				// 1080-pixel-wide display gives a margin of -540.
				viewPager.PageMargin = -(activity.WindowManager.DefaultDisplay.Width / 2);

				// ToList takes a snapshot, so later changes to the collection are not seen by the
				// adapter built here. A value of any other type yields null, which still clears
				// the old fragments but installs no adapter.
				var list = (value as ObservableCollection<CellMedia>)?.ToList();

				if (activity is MvxFragmentActivity fragmentActivity)
				{
					var fragments = fragmentActivity.SupportFragmentManager.Fragments;
					if (fragments != null)
					{
						var transaction = fragmentActivity.SupportFragmentManager.BeginTransaction();
						foreach (var frag in fragments)
						{
							if (frag is CarouselItemFragment)
								transaction.Remove(frag);
						}
						transaction.CommitAllowingStateLoss();
					}

					if (list != null && list.Count > 0)
					{
						var adapter = new CarouselViewPagerAdapter(viewPager.Id, fragmentActivity.SupportFragmentManager, list);
						viewPager.Adapter = adapter;
						viewPager.SetOnPageChangeListener(adapter);
						if (list.Count > 1)
							viewPager.SetCurrentItem(list.Count - 2, false);
					}
				}
			}
			catch (Exception ex)
			{
                // Only the message goes to this logger, while the whole exception is sent through
                // Log with LogType.Error.
                Logger.Instance.Error(ex.Message);
                Log.Instance.SendLog(ex, LogType.Error);
			}
		}
	}
}
