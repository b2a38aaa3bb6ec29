using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// A question answered on a scale. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ScaleQuestionActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ScaleQuestionActivity : BasicActivity<ScaleQuestionViewModel>
    {
    }
}
