using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The procedures of a report type. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ProceduresActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProceduresActivity : BasicActivity<ProceduresViewModel>
    {
    }
}
