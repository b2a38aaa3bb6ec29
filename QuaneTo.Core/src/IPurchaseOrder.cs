/*
 * Holds a settable PurchaseOrder item and exposes an Update method.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public interface IPurchaseOrder
    {
        PurchaseOrder Item { get; set; }
        void Update();

    }
}
