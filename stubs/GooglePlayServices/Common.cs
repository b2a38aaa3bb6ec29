// Stand-in for the Google Play services base binding (Android.Gms.Common): whether the services are on
// the device. The stand-in device has them (its Firebase stand-in works), so the answer is Success;
// the other codes are named for an error message.
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Common
{
    [Register("com/google/android/gms/common/ConnectionResult", DoNotGenerateAcw = true)]
    public sealed partial class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int ServiceInvalid = 9;
    }

    [Register("com/google/android/gms/common/GoogleApiAvailability", DoNotGenerateAcw = true)]
    public partial class GoogleApiAvailability : Java.Lang.Object
    {
        GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public virtual int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }

        /// <summary>Missing, outdated or disabled services can be mended by the user.</summary>
        public virtual bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
                || errorCode == ConnectionResult.ServiceDisabled || errorCode == ConnectionResult.ServiceInvalid;
        }

        public virtual string GetErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ConnectionResult.Success: return "SUCCESS";
                case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
                case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
                case ConnectionResult.ServiceInvalid: return "SERVICE_INVALID";
                default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
            }
        }
    }
}
