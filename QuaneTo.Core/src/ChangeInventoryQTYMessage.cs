using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Carries the quantity counted for an audit item; AuditItemModel is null unless the sender is
    /// an AuditItemModel.
    /// </summary>
    public class ChangeInventoryQTYMessage : MvxMessage
    {
        public AuditItemModel AuditItemModel { get; private set; }
        public int InventoryQTY { get; private set; }

        public ChangeInventoryQTYMessage(object sender, int inventoryQTY) : base(sender)
        {
            AuditItemModel = sender as AuditItemModel;
            InventoryQTY = inventoryQTY;
        }
    }
}
