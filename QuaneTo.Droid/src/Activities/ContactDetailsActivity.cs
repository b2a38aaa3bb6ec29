using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// A contact's details, with the call button. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ContactDetailsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactDetailsActivity : BasicActivity<ContactDetailsViewModel>
    {
    }
}
