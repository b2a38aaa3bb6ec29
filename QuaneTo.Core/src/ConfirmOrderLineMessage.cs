using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Carries the detail line to confirm: a purchase order line or a despatch advice line. The
    /// other property stays null.
    /// </summary>
    public class ConfirmOrderLineMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrder { get; private set; }
        public IDespatchAdvice DespatchAdvice { get; private set; }

        public ConfirmOrderLineMessage(object sender) : base(sender)
        {
            PurchaseOrder = sender as IPurchaseOrder;
            DespatchAdvice = sender as IDespatchAdvice;
        }
    }
}
