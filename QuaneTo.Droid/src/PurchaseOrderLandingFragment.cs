/*
 * Landing fragment for purchase orders. It hides the host activity's search and barcode buttons
 * and inflates its layout with MvvmCross bindings.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Views;

namespace QuaneTo.Droid
{
    public class PurchaseOrderLandingFragment : BasicFragment<PurchaseOrderLandingViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs for its setup; its returned view is not used. The host activity
            // must be a MainActivity, or the cast yields null and the next line throws.
            base.OnCreateView(inflater, container, savedInstanceState);
            (this.Activity as MainActivity).SearchButton.Visibility= ViewStates.Gone;
            (this.Activity as MainActivity).BarcodeButton.Visibility = ViewStates.Gone;
            return this.BindingInflate(Resource.Layout.fragment_purchase_order_landing, null);
        }
    }
}
