/*
 * Pairs a purchase order filter type with a display name, and makes string conversion of the model
 * yield that name.
 */
using QuaneTo.DataAccess;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class PurchaseOrderFilterModel : BaseMvxNotifyPropertyChanged
    {
        public PurchaseOrderFilterType FilterType { get; set; }
        public string Name { get; set; }

        public PurchaseOrderFilterModel(PurchaseOrderFilterType filterType, string filterName)
        {
            FilterType = filterType;
            Name = filterName;
        }

        public override string ToString()
        {
            // Returns null when the constructor was given a null name.
            return Name;
        }
    }
}
