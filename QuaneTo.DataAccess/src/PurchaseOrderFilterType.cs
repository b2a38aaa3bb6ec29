namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Delivery date filter of the order lists.
    /// </summary>
    public enum PurchaseOrderFilterType
    {
        All,
        Today
    }
}
