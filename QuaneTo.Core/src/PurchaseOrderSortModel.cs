/*
 * Pairs a sort type with its display name for a purchase-order sort choice; ToString returns the
 * name, so list controls that print items show it.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public class PurchaseOrderSortModel : BaseMvxNotifyPropertyChanged
    {
        public PurchaseOrderSortType SortType { get; set; }

        public string Name { get; set; }

        public PurchaseOrderSortModel(PurchaseOrderSortType sortType, string sortName)
        {
            SortType = sortType;
            Name = sortName;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
