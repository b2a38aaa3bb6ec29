/*
 * Pages through weeks in a ViewPager, building a new WeekItemFragment for each requested page from
 * weeksList. SetData replaces the list and the page count together and refreshes the pager.
 */
using System.Collections.Generic;
using QuaneTo.Core;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace QuaneTo.Droid
{
    public class WeekViewPagerAdapter : FragmentStatePagerAdapter, ViewPager.IOnPageChangeListener
    {
        int itemsCount;
        List<WeekItem> weeksList = new List<WeekItem>();
        
        public WeekViewPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override int Count
        {
            get { return itemsCount; }
        }

        public override Fragment GetItem(int position)
        {
            return new WeekItemFragment(weeksList[position]);

        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {

        }

        /// <summary>
        /// count becomes Count independently of list.Count. It must not exceed the list length,
        /// since GetItem and OnPageSelected index weeksList by position.
        /// </summary>
        public void SetData(List<WeekItem> list, int count)
        {
            weeksList = list;
            itemsCount = count;

            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// A week shown with no selected day gets its first day selected through SelectDayCommand,
        /// so its Days must not be empty.
        /// </summary>
        public void OnPageSelected(int position)
        {
            if (weeksList[position].SelectedDay == null)
                weeksList[position].SelectDayCommand.Execute(weeksList[position].Days[0]);
        }
    }
}
