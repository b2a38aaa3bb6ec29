/*
 * Fragment for the full plan tab. Each time its view is created, it hides the host activity's
 * search and barcode buttons, then inflates its layout with MvvmCross bindings to
 * FullPlanTabViewModel.
 */
using Android.Widget;
using Android.Views;
using Android.OS;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.BindingContext;

namespace QuaneTo.Droid
{
    public class FullPlanTabFragment : BasicFragment<FullPlanTabViewModel>
    {
        public FullPlanTabFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The two lines below require the fragment to be hosted by MainActivity.
            base.OnCreateView(inflater, container, savedInstanceState);

            (Activity as MainActivity).SearchButton.Visibility = ViewStates.Gone;
            (Activity as MainActivity).BarcodeButton.Visibility = ViewStates.Gone;

            // The base call's return value is not used; this binding inflation supplies the view
            // that is returned.
            var view = this.BindingInflate(Resource.Layout.fullplan_fragment, null);

            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
