using Android.App;
using Android.Content.PM;
using QuaneTo.Core;
using QuaneTo.DataAccess;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// Portrait-only screen listing purchase orders, which the menu and the purchase order tab open;
    /// its rows are shown through PurchaseOrderMvxRecyclerAdapter, and its All/Today tabs ask the
    /// view model's filter, as on the despatch advice screen.
    /// </summary>
    [Activity(Label = "PurchaseOrdersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PurchaseOrdersActivity : BasicActivity<PurchaseOrdersViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PurchaseOrdersActivity);
            FindViewById(Resource.Id.all_container).Click += (sender, e) => CurrentViewModel.SelectFilterCommand.Execute(PurchaseOrderFilterType.All);
            FindViewById(Resource.Id.today_container).Click += (sender, e) => CurrentViewModel.SelectFilterCommand.Execute(PurchaseOrderFilterType.Today);
        }
    }
}
