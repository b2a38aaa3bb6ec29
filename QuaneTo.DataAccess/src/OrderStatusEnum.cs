namespace QuaneTo.DataAccess
{
    /// <summary>
    /// State of a purchase order line (PurchaseOrder.OrderStatesEnum).
    /// </summary>
    public enum OrderStatusEnum
    {
        Open,
        ReceiptInProgress,
        Received,
        Rejected,
        Cancelled,
        Completed,
        Uncompleted,
        Done,
        Failed,
        Close
    }
}
