namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sort of the purchase order list, stored as its integer; the *Ascend/*Descend names of the
    /// list screen are the same values as the repository's *Asc/*Desc.
    /// </summary>
    public enum PurchaseOrderSortType
    {
        PoNumberAsc,
        PoNumberDesc,
        DeliveryDateAsc,
        DeliveryDateDesc,
        ContainerNoAsc,
        ContainerNoDesc,
        PONumberAscend = PoNumberAsc,
        PONumberDescend = PoNumberDesc,
        DeliveryDateAscend = DeliveryDateAsc,
        DeliveryDateDescend = DeliveryDateDesc,
        ContainerNoAscend = ContainerNoAsc,
        ContainerNoDescend = ContainerNoDesc
    }
}
