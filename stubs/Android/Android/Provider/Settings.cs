// Stand-in for Mono.Android's Android.Provider.Settings: the secure settings of the stand-in device. Its
// Android id is, as on a device, a 64-bit hex value that stays the same for the device (here: derived
// from the machine and user the host runs as).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Runtime;

namespace Android.Provider
{
    [Register("android/provider/Settings", DoNotGenerateAcw = true)]
    public partial class Settings : Java.Lang.Object
    {
        [Register("android/provider/Settings$Secure", DoNotGenerateAcw = true)]
        public sealed partial class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
        }
    }
}
