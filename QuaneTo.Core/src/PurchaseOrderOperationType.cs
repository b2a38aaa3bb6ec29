/*
 * Three purchase order operation modes: Full, SearchAndSelect and Inspect.
 */
namespace QuaneTo.Core
{
    public enum PurchaseOrderOperationType
    {
        Full,
        SearchAndSelect,
        Inspect
    }
}
