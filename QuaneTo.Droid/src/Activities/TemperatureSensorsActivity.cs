using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The organisation's temperature sensors with their current readings. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "TemperatureSensorsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TemperatureSensorsActivity : BasicActivity<TemperatureSensorsViewModel>
    {
    }
}
