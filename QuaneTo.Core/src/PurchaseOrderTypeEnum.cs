/*
 * Two purchase order kinds, All and Custom, numbered 0 and 1.
 */
namespace QuaneTo.Core
{
    public enum PurchaseOrderTypeEnum
    {
        All,
        Custom
    }
}
