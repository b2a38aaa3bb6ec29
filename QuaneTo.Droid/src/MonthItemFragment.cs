using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// One page of the calendar's month pager: the days of one month, bound to its MonthItem.
    /// </summary>
    public class MonthItemFragment : MvxFragment
    {
        public MonthItemFragment(MonthItem month)
        {
            DataContext = month;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.calendar_month_item, null);
        }
    }
}
