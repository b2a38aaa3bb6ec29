using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// One page of the calendar's week pager: the days of one week, bound to its WeekItem.
    /// </summary>
    public class WeekItemFragment : MvxFragment
    {
        public WeekItemFragment(WeekItem week)
        {
            DataContext = week;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.calendar_week_item, null);
        }
    }
}
