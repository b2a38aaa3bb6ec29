/*
 * One slot in a media gallery: it holds an optional media file and turns its add, remove and edit
 * commands into calls on delegates supplied by its owner. The cell has no logic of its own for
 * these actions, so a delegate left null makes its command do nothing. An empty cell, one with a
 * null File, serves as the "add" placeholder in the gallery.
 */
using System;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class CellMedia:BaseMvxNotifyPropertyChanged
    {
        private MediaFile file;

        public Action AddFromGallery { get; set; }
        public Action<CellMedia> Remove { get; set; }
        public Action<CellMedia> Edit { get; set; }

        public MediaFile File
        {
            get
            {
                return file;
            }
            set
            {
                SetProperty(ref file, value);
                // IsEmpty is derived from the file, so views bound to it must be told whenever
                // File is replaced, including when it is set to null.
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        public bool IsEmpty => file == null;

        #region Commands
        private MvxCommand addCommand;
        public MvxCommand AddCommand
        {
            get
            {
                // Each command is built lazily on first read and cached.
                return addCommand ??
                       (addCommand = new MvxCommand(OnAdd));
            }
        }

        private MvxCommand removeCommand;
        public MvxCommand RemoveCommand
        {
            get
            {
                return removeCommand ??
                       (removeCommand = new MvxCommand(OnRemove));
            }
        }

        private MvxCommand editCommand;
         public MvxCommand EditCommand
        {
            get
            {
                return editCommand ??
                       (editCommand = new MvxCommand(OnEdit));
            }
        }

        #endregion

        #region Constructors
        public CellMedia() 
        {
        }

        public CellMedia(TransactionFile file) 
        {
            // Copies only the path and the movie flag from the stored transaction file into a new
            // MediaFile.
            File = new MediaFile(file.Path) {IsMovie = file.IsMovie};
        }
        #endregion

        #region Private methods

        private void OnAdd()
        {
            AddFromGallery?.Invoke();
        }

        private void OnRemove()
        {
            // Passes itself so the owner knows which slot to remove.
            Remove?.Invoke(this);
        }

        private void OnEdit()
        {
            Edit?.Invoke(this);
        }

        /// <summary>
        /// Replacing the file through the File setter also raises the IsEmpty notification.
        /// </summary>
        public void InsertFile(MediaFile file)
        {
            File = file;
        }

        #endregion
    }
}
