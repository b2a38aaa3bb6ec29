using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// Portrait-only screen listing purchase orders, which the menu and the purchase order tab open;
    /// its rows are shown through PurchaseOrderMvxRecyclerAdapter.
    /// </summary>
    [Activity(Label = "PurchaseOrdersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PurchaseOrdersActivity : BasicActivity<PurchaseOrdersViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PurchaseOrdersActivity);
        }
    }
}
