using Android.App;
using Android.Content.PM;
using QuaneTo.Core;

namespace QuaneTo.Droid.Activities
{
    /// <summary>
    /// The contact filters by name, group and site. Its layout is not in the repo: the screen shows the view model's state and runs its
    /// commands.
    /// </summary>
    [Activity(Label = "ContactsFilterActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactsFilterActivity : BasicActivity<ContactsFilterViewModel>
    {
    }
}
