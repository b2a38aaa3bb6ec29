using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// An issue's details: its status, assignee and task list. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ChatInfoActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChatInfoActivity : BasicActivity<ChatInfoViewModel>
    {
    }
}
