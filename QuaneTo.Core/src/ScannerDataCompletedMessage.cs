/*
 * Exposes the sender as ScannerInfo; if the sender is any other type, ScannerInfo is null.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ScannerDataCompletedMessage : MvxMessage
    {
        public ScannerInfo ScannerInfo { get; private set; }

        public ScannerDataCompletedMessage(object sender) : base(sender)
        {
            this.ScannerInfo = sender as ScannerInfo;
        }
    }
}
