using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// A temperature sensor's history chart. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "TemperatureSensorDetailsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TemperatureSensorDetailsActivity : BasicActivity<TemperatureSensorDetailsViewModel>
    {
    }
}
