/*
 * Only a CellContent can be passed as sender, and it is the sole payload.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectedCellProcedureMessage : MvxMessage
    {
        public SelectedCellProcedureMessage(CellContent selectedProcedure) : base(selectedProcedure) { }
    }
}
