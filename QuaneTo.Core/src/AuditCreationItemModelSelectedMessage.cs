using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// AuditCreationItemModel is null unless the sender is an AuditCreationItemModel.
    /// </summary>
    public class AuditCreationItemModelSelectedMessage : MvxMessage
    {
        public AuditCreationItemModel AuditCreationItemModel { get; private set; }

        public AuditCreationItemModelSelectedMessage(object sender) : base(sender)
        {
            AuditCreationItemModel = sender as AuditCreationItemModel;
        }
    }
}
