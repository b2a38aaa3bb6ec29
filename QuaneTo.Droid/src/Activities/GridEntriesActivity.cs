using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The rows entered for a grid category of a question. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "GridEntriesActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GridEntriesActivity : BasicActivity<GridEntriesViewModel>
    {
    }
}
