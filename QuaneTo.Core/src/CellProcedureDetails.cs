/*
 * Holds a named HTML fragment and, when selected, passes itself to the command its creator
 * supplied, so that owner decides what to show.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class CellProcedureDetails : BaseMvxNotifyPropertyChanged
    {
        private readonly MvxCommand<CellProcedureDetails> objectSelectedCommand;

        MvxCommand selectionCommand;

        public string Name { get; private set; }
        public string Html { get; private set; }

        public MvxCommand SelectionCommand => selectionCommand ?? (selectionCommand = new MvxCommand(OnSelection));

        public CellProcedureDetails(string name, string html, MvxCommand<CellProcedureDetails> selectionCommand)
        {
            Name = name;
            Html = html;

            objectSelectedCommand = selectionCommand;
        }

        /// <summary>
        /// Does nothing when no command was supplied.
        /// </summary>
        void OnSelection() => objectSelectedCommand?.Execute(this);
    }

}
