/*
 * Wraps an Organisation as a selectable settings row whose Selected flag starts from the
 * organisation's own value and raises a change notification when set. Tapping the row runs
 * SelectionCommand, which publishes a SelectedCellSettingsMessage carrying this row for a
 * subscriber to handle. The row never changes Selected itself.
 */
using QuaneTo.DataAccess;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class CellOrganization : BaseMvxNotifyPropertyChanged
    {
        #region Fields
        private bool selected;
        /// <summary>
        /// Static, so the messenger resolved on first use is reused by all CellOrganization
        /// instances.
        /// </summary>
        private static IMvxMessenger messenger = null;
        #endregion

        #region Properties
        public Organisation Item { get; private set; }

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

        public CellOrganization(Organisation item)
        {
            Item = item;
            Selected = item.Selected;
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
