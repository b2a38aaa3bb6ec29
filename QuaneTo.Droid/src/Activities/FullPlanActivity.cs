using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The organisation's full (crisis) plan. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "FullPlanActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FullPlanActivity : BasicActivity<FullPlanViewModel>
    {
    }
}
