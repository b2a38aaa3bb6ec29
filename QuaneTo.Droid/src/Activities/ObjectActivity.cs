using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The questions of one object, answered and sent together. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ObjectActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ObjectActivity : BasicActivity<ObjectViewModel>
    {
    }
}
