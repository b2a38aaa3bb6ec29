using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The drill-down list of a process or location, down to its objects. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "FurtherActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FurtherActivity : BasicActivity<FurtherViewModel>
    {
    }
}
