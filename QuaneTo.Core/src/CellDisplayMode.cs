/*
 * Holds a two-way choice between process and location display modes. Each command records the
 * chosen mode in SelectedDisplayMode so the view updates. It then reports the choice to the
 * callback passed in at construction.
 */
using System;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellDisplayMode : BaseMvxNotifyPropertyChanged
    {
        private DisplayMode selectedDisplayMode;
        private Action<DisplayMode> displayModeChanged;

        public DisplayMode SelectedDisplayMode
        {
            get { return this.selectedDisplayMode; }
            set { SetProperty(ref this.selectedDisplayMode, value); }
        }
        public ITranslatePlugin Translator { get; private set; }

        private MvxCommand processCommand;
        public MvxCommand ProcessCommand =>
            processCommand ?? (processCommand = new MvxCommand(() => OnSelectionChanged(DisplayMode.Process)));

        private MvxCommand locationCommand;
        public MvxCommand LocationCommand =>
            locationCommand ?? (locationCommand = new MvxCommand(() => OnSelectionChanged(DisplayMode.Location)));

        /// <summary>
        /// The callback may be null; selection then only updates SelectedDisplayMode. The
        /// translator must be registered with Mvx before construction.
        /// </summary>
        public CellDisplayMode(Action<DisplayMode> onModeChange, DisplayMode mode)
        {
            this.displayModeChanged = onModeChange;
            this.SelectedDisplayMode = mode;
            this.Translator = Mvx.Resolve<ITranslatePlugin>();
        }

        /// <summary>
        /// The mode is stored before the callback runs, so the callback sees SelectedDisplayMode
        /// already equal to the new mode.
        /// </summary>
        private void OnSelectionChanged(DisplayMode mode)
        {
            SelectedDisplayMode = mode;
            this.displayModeChanged?.Invoke(mode);
        }
    }
}
