using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The nearby Bluetooth temperature sensors. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "BleScannerActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BleScannerActivity : BasicActivity<BleScannerViewModel>
    {
    }
}
