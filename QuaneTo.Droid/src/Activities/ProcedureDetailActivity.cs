using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// A procedure's sections and files. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ProcedureDetailActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProcedureDetailActivity : BasicActivity<ProcedureDetailViewModel>
    {
    }
}
