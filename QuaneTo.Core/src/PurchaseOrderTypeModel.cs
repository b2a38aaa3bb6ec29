/*
 * Describes one purchase-order type option: the enum value, a code and an optional display name.
 * ToString returns Name, which is null when no name was given.
 */
namespace QuaneTo.Core
{
    public class PurchaseOrderTypeModel : BaseMvxNotifyPropertyChanged
    {
        public PurchaseOrderTypeEnum OrderType { get; set; }

        public string Name { get; set; }

        public string NameCode { get; set; }

        public PurchaseOrderTypeModel(PurchaseOrderTypeEnum purchaseOrderTypeEnum, string nameCode, string name = null)
        {
            OrderType = purchaseOrderTypeEnum;
            NameCode = nameCode;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
