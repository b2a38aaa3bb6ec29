/*
 * Exposes the sender as IPurchaseOrder; when the sender does not implement it, PurchaseOrder is
 * null.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class FilterOutPurchaseOrderMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrder { get; private set; }

        public FilterOutPurchaseOrderMessage(object sender) : base(sender)
        {
            PurchaseOrder = sender as IPurchaseOrder;
        }
    }
}
