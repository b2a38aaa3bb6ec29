/*
 * Sorts the sender into one of two properties. IPurchaseOrder is checked first, so an object
 * implementing both interfaces fills only PurchaseOrder. A sender of neither type leaves both
 * properties null.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class GoodsReceiptCreationMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrder { get; private set; }
        public IDespatchAdvice DespatchAdvice { get; private set; }

        public GoodsReceiptCreationMessage(object sender) : base(sender)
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
