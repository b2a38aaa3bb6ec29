// Stand-in for Mono.Android's Android.Telephony (imported by the project's files; the stand-in device
// has no phone radio).
using Android.Runtime;

namespace Android.Telephony
{
    [Register("android/telephony/TelephonyManager", DoNotGenerateAcw = true)]
    public partial class TelephonyManager : Java.Lang.Object
    {
    }
}
