using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// One row of a grid category. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "GridActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GridActivity : BasicActivity<GridViewModel>
    {
    }
}
