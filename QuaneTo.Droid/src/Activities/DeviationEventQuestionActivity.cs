using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// An issue or deviation report. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "DeviationEventQuestionActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeviationEventQuestionActivity : BasicActivity<DeviationEventQuestionViewModel>
    {
    }
}
