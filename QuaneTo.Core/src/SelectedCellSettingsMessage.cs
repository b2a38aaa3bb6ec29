/*
 * Two constructors accept either a CellWarehouse or a CellOrganization as the sender, which is the
 * only payload.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectedCellSettingsMessage : MvxMessage
    {
        public SelectedCellSettingsMessage(CellWarehouse selectedCell) : base(selectedCell) { }
        public SelectedCellSettingsMessage(CellOrganization selectedCell) : base(selectedCell) { }
    }
}
