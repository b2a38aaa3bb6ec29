/*
 * Four groupings used in audit creation: item type, product group, item group, suppliers.
 */
namespace QuaneTo.Core
{
    public enum AuditCreationItemTypeEnum
    {
        ItemType,
        ProductGroup,
        ItemGroup,
        Suppliers
    }
}
