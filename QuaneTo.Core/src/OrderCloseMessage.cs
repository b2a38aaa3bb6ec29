/*
 * Classifies the sender as a purchase order or a despatch advice, testing IPurchaseOrder first. A
 * sender implementing both fills only PurchaseOrder, and one implementing neither leaves both
 * properties null.
 */
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class OrderCloseMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrder { get; private set; }
        public IDespatchAdvice DespatchAdvice { get; private set; }

        public OrderCloseMessage(object sender) : base(sender)
        {
            var purchaseOrder = sender as IPurchaseOrder;
            if (purchaseOrder != null)
            {
                PurchaseOrder = purchaseOrder;
            }
            else
            {
                var dispatchAdvice = sender as IDespatchAdvice;
                if (dispatchAdvice != null)
                {
                    DespatchAdvice = dispatchAdvice;
                }
            }
        }
    }
}
