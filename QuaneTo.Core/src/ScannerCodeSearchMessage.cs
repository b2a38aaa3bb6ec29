/*
 * Carries a scanned code string with its sender; the code stays writable after the message is
 * built.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ScannerCodeSearchMessage : MvxMessage
    {
        public string ScannerCode { get; set; }

        public ScannerCodeSearchMessage(object sender, string scannerCode) : base(sender)
        {
            ScannerCode = scannerCode;
        }
    }
}
