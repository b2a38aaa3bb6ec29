using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The conversation on an issue: its messages and attachments. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ChatDetailsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChatDetailsActivity : BasicActivity<ChatDetailsViewModel>
    {
    }
}
