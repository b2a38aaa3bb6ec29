/*
 * Holds the on/off state of a matrix-scanner toggle, plus a translator for its labels, for
 * binding.
 */
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellEnableMatrixScanner : BaseMvxNotifyPropertyChanged
    {
        private bool isSelected;

        public ITranslatePlugin Translator { get; private set; }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set{ SetProperty(ref this.isSelected, value); }
        }

        /// <summary>
        /// Requires ITranslatePlugin to be registered with Mvx before the cell is created.
        /// </summary>
        public CellEnableMatrixScanner()
        {
            Translator = Mvx.Resolve<ITranslatePlugin>();
        }
    }
}
