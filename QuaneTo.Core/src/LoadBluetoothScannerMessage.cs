/*
 * Holds no data except the sender passed to the base class.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class LoadBluetoothScannerMessage : MvxMessage
    {
        public LoadBluetoothScannerMessage(object sender) : base(sender) { }
    }
}
