/*
 * Stores the sender as PurchaseOrder when it implements IPurchaseOrder, otherwise as
 * DespatchAdvice when it implements IDespatchAdvice. At most one of the two is ever set, and both
 * stay null for other senders.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class IssueCreationMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrder { get; private set; }
        public IDespatchAdvice DespatchAdvice { get; private set; }

        public IssueCreationMessage(object sender) : base(sender)
        {
            var purchaseOrder = sender as IPurchaseOrder;
            if (purchaseOrder != null)
            {
                PurchaseOrder = purchaseOrder;
            }
            else
            {
                var despatchAdvice = sender as IDespatchAdvice;
                if (despatchAdvice != null)
                {
                    DespatchAdvice = despatchAdvice;
                }
            }
        }
    }
}
