using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// Settings screen opened from the drawer menu: organisation, display mode, location and
    /// biometric login sections of its view model.
    /// </summary>
    [Activity(Label = "SettingsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsActivity : BasicActivity<SettingsViewModel>
    {
    }
}
