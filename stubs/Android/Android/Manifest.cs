// Stand-in for Mono.Android's manifest permission names (Android.Manifest.Permission).
namespace Android
{
    public sealed partial class Manifest
    {
        public sealed partial class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
            public const string Vibrate = "android.permission.VIBRATE";
        }
    }
}
