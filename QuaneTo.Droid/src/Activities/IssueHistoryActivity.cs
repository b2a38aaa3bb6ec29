using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// Earlier answers and issues of a location, process, object or question. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "IssueHistoryActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IssueHistoryActivity : BasicActivity<IssueHistoryViewModel>
    {
    }
}
