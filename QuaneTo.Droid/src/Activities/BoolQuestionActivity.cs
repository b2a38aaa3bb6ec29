using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// A yes/no question. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "BoolQuestionActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BoolQuestionActivity : BasicActivity<BoolQuestionViewModel>
    {
    }
}
