/*
 * Shows a media gallery built from the list and selection stored in ViewState. OnResume copies
 * both into Content and SelectedMediaElement, and setting the selection also raises
 * SelectedItemIndex, its position in Content.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core.ViewModels
{
    public class MediaGalleryViewModel : ProjectBaseViewModel 
    {
        private List<CellMedia> content;
        public List<CellMedia> Content
        {
            get
            {
                return this.content;
            }
            set
            {
                SetProperty(ref this.content, value);
            }
        }

        private CellMedia selectedMediaElement;
        public CellMedia SelectedMediaElement
        {
            get
            {
                return this.selectedMediaElement;
            }
            set
            {
                SetProperty(ref this.selectedMediaElement, value);
                RaisePropertyChanged(() => this.SelectedItemIndex);
            }
        }

        /// <summary>
        /// Computed from Content on each read: IndexOf gives -1 when the selection is not in the
        /// list, and Content must be set before this is read.
        /// </summary>
        public int SelectedItemIndex
        {
            get
            {
                return this.Content.IndexOf(this.SelectedMediaElement);
            }
        }

        public MediaGalleryViewModel() : base(false)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            Content = State.MediaElelmentsList;
            SelectedMediaElement = State.SelectedMediaElement;
        }
    }
}
