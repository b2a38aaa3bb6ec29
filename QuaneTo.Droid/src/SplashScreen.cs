using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Launcher activity: runs the MvvmCross setup once, starts the app's first screen and closes,
    /// so Back never returns to it.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/Theme.Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            Mvx.Resolve<IMvxAppStart>().Start();
            Finish();
        }
    }
}
