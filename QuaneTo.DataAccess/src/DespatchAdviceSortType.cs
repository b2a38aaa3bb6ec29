namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Sort of the despatch advice list, stored as its integer; the screen's GSIN* and *Ascend/
    /// *Descend names are the same values as the repository's DesAdv* and *Asc/*Desc.
    /// </summary>
    public enum DespatchAdviceSortType
    {
        DesAdvAsc,
        DesAdvDesc,
        DeliveryDateAsc,
        DeliveryDateDesc,
        GSINAscend = DesAdvAsc,
        GSINDescend = DesAdvDesc,
        DeliveryDateAscend = DeliveryDateAsc,
        DeliveryDateDescend = DeliveryDateDesc
    }
}
