/*
 * Carries a purchase order as a string value, passed separately from the sender, for subscribers
 * to read.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class POCategoryValidationMessage : MvxMessage
    {
        public string PurchaseOrder { get; private set; }

        public POCategoryValidationMessage(object sender, string purchaseOrder) : base(sender) 
        {
            PurchaseOrder = purchaseOrder;
        }
    }
}
