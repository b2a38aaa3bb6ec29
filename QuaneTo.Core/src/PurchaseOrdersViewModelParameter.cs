namespace QuaneTo.Core
{
    /// <summary>
    /// Navigation parameter of the purchase order and despatch advice screens: MvvmCross fills
    /// their Init(purchaseOrderOperationType, ...) from this property by name.
    /// </summary>
    public class PurchaseOrdersViewModelParameter
    {
        public PurchaseOrderOperationType purchaseOrderOperationType { get; private set; }

        public PurchaseOrdersViewModelParameter(PurchaseOrderOperationType purchaseOrderOperationType)
        {
            this.purchaseOrderOperationType = purchaseOrderOperationType;
        }
    }
}
