/*
 * Wraps a Warehouse as a selectable settings row. Unlike the organisation row, Selected is not
 * read from the item; it starts false until it is set from outside. SelectionCommand publishes a
 * SelectedCellSettingsMessage carrying this row and leaves any change to Selected to its
 * subscriber.
 */
using QuaneTo.DataAccess;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class CellWarehouse : BaseMvxNotifyPropertyChanged
    {
        #region Fields
        private bool selected;
        /// <summary>
        /// Shared by all CellWarehouse instances and resolved on first use.
        /// </summary>
        private static IMvxMessenger messenger = null;
        #endregion

        #region Properties
        public Warehouse Item { get; private set; }

        public bool Selected
        {
            get { return selected; }
            set { SetProperty(ref selected, value); }
        }

        IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                    messenger = Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }
        #endregion

        public CellWarehouse(Warehouse item)
        {
            Item = item;
        }

        #region Commands
        MvxCommand selectionCommand;
        public MvxCommand SelectionCommand
        {
            get => selectionCommand ?? (selectionCommand = new MvxCommand(() =>
            {
                Messenger.Publish(new SelectedCellSettingsMessage(this));
            }));
        }
        #endregion
    }
}
