/*
 * Pairs an order status type with a display name. ToString returns the name, so lists and pickers
 * show the name.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public class OrderStatusTypeModel : BaseMvxNotifyPropertyChanged
    {
        public OrderStatusTypeEnum StatusType { get; set; }
        public string Name { get; set; }

        public OrderStatusTypeModel(OrderStatusTypeEnum statusType, string name)
        {
            StatusType = statusType;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
