using Android.Content.PM;
using Android.OS;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Core.Droid;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Base of the app's activities: the library activity (view model lifecycle and progress
    /// indicator) plus the screen orientation for the kind of device.
    /// </summary>
    public class BasicActivity<T> : BaseActivity<T> where T : class, IMvxViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetupOrientation();
        }

        /// <summary>
        /// Phones are held upright; tablets follow the sensor.
        /// </summary>
        protected virtual void SetupOrientation()
        {
            var deviceInformation = Mvx.Resolve<IDeviceInformation>();
            RequestedOrientation = deviceInformation.Idiom == IdiomType.Phone ? ScreenOrientation.Portrait : ScreenOrientation.Sensor;
        }
    }
}
