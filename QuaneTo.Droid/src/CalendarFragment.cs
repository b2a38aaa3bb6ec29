/*
 * Inflates a data-bound calendar layout picked by the current screen orientation, and sets the
 * host's shared toolbar for this tab: search button gone, barcode button visible.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using MvvmCross.Binding.Droid.BindingContext;


namespace QuaneTo.Droid
{
    public class CalendarFragment : BasicFragment<CalendarViewModel>
    {
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Orientation orientation = Resources.Configuration.Orientation;

            MainActivity mainActivity = Activity as MainActivity;
            mainActivity.SearchButton.Visibility = ViewStates.Gone;
            mainActivity.BarcodeButton.Visibility = ViewStates.Visible;

            // The orientation is read each time the view is created, so a view created after a
            // rotation gets the other layout; on phones MainActivity lets only the calendar tab
            // follow the sensor.
            if (orientation == Orientation.Landscape)
            {
                return this.BindingInflate(Resource.Layout.calendar_land_view, null);
            }
            else
            {
                return this.BindingInflate(Resource.Layout.calendar_view, null);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
