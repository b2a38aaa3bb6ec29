/*
 * Passes a list of ScannerInfoDetail entries with the sender through a public field, storing the
 * same list reference.
 */
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class CreateNewLabelMessage : MvxMessage
    {
        public List<ScannerInfoDetail> details;

        public CreateNewLabelMessage(object sender, List<ScannerInfoDetail> details) : base(sender)
        {
            this.details = details;
        }
    }
}
