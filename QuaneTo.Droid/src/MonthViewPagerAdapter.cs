/*
 * Supplies one MonthItemFragment per month to a ViewPager and also listens to its page changes.
 * SetData replaces the list and page count and refreshes the pager. When a month page is selected
 * that has no chosen day, its first day is selected through the month's command.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess.Data.View;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using Java.Lang;
using GridView = Android.Widget.GridView;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;

namespace QuaneTo.Droid
{
    public class MonthViewPagerAdapter : FragmentStatePagerAdapter, ViewPager.IOnPageChangeListener
    {
        private List<MonthItem> monthList;
        private int itemsCount;

        public MonthViewPagerAdapter(FragmentManager fm) : base(fm)
        {
      
        }

        /// <summary>
        /// Comes from the count passed to SetData rather than from the list size, and stays 0 until
        /// SetData is called.
        /// </summary>
        public override int Count { get { return itemsCount; } }

        public override Fragment GetItem(int position)
        {
            // Indexes monthList directly, so every position below the count given to SetData must
            // exist in the list.
            return new MonthItemFragment(monthList[position]);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageScrollStateChanged(int state) { }

        public void SetData(List<MonthItem> list, int count)
        {
            monthList = list;
            itemsCount = count;
            NotifyDataSetChanged();
        }

        public void OnPageSelected(int position)
        {
            if (monthList[position].SelectedDay == null)
            {
                // Assumes the month has at least one day, since it reads Days[0].
                monthList[position].SelectDayCommand.Execute(monthList[position].Days[0]);
            }
        }
        
    }
}
