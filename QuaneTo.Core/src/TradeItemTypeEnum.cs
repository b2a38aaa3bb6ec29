/*
 * Five trade item value kinds, GTIN through SupplierName, numbered 0 to 4.
 */
namespace QuaneTo.Core
{
    public enum TradeItemTypeEnum
    {
        GTIN,
        ItemNo,
        ItemName,
        PackagingLevel,
        SupplierName
    }
}
