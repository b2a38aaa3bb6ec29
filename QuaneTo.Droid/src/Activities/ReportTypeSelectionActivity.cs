using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The report types whose procedures can be browsed. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ReportTypeSelectionActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ReportTypeSelectionActivity : BasicActivity<ReportTypeSelectionViewModel>
    {
    }
}
