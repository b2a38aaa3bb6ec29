/*
 * The typed constructor restricts the sender to CellContent; nothing else is stored.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectedCellContentMessage : MvxMessage
    {
        public SelectedCellContentMessage(CellContent selectedCellContent) : base(selectedCellContent) { }
    }
}
