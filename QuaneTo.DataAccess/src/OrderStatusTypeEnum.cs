namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Status filter of the order lists, stored as its integer. Active (purchase orders) and
    /// Delivered (despatch advices) are the repositories' names for Open.
    /// </summary>
    public enum OrderStatusTypeEnum
    {
        Open,
        All,
        Active = Open,
        Delivered = Open
    }
}
