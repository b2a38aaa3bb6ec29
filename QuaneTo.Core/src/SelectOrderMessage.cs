/*
 * Records the sender as the selected order header. It becomes PurchaseOrderHeader if it implements
 * IPurchaseOrder, otherwise DespatchAdviceHeader if it implements IDespatchAdvice. Because of this
 * order, a sender implementing both sets only the purchase order, and other senders set neither.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectOrderMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrderHeader { get; private set; }
        public IDespatchAdvice DespatchAdviceHeader { get; private set; }

        public SelectOrderMessage(object sender) : base(sender)
        {
            var headerPurchaseOrder = sender as IPurchaseOrder;
            if (headerPurchaseOrder != null)
            {
                PurchaseOrderHeader = headerPurchaseOrder;
            }
            else
            {
                var despatchAdvice = sender as IDespatchAdvice;
                if (despatchAdvice != null)
                {
                    DespatchAdviceHeader = despatchAdvice;              
                }
            }
        }
    }
}
