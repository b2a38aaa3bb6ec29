// Stand-in for Mono.Android's Android.Bluetooth.BluetoothAdapter: the device's Bluetooth radio, on
// unless the host turns it off.
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled { get; set; } = true;
    }
}
