/*
 * Manages a gallery of photo and video cells plus an optional note, and reports whether the
 * required media and note are present. Media taken with the camera or picked from the gallery is
 * written into an empty placeholder cell that sits last in Items. UpdateBtns then removes a
 * leftover placeholder, recomputes which capture buttons are enabled, and appends a new
 * placeholder while there is still room. Edits are published through the static MvvmCross
 * messenger. Change tracking compares a sum of item hash codes and the note text with snapshots
 * taken at the end of the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaneTo.DataAccess;
using QuaneTo.Core.Utils;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class CellMediaGallery : BaseMvxNotifyPropertyChanged, IValueChangeTracker
    {
        #region Fields
        
        /// <summary>
        /// These are snapshots taken once all construction is done. They include the trailing
        /// placeholder, so building the gallery does not count as a change.
        /// </summary>
        private readonly int startItemsValueHashCode;
        private readonly string startInformationValue;
        
        private IMediaComponent mediaComponent;
        
        private IOrganizationRepository organizationRepository;
        
        private string organisationName;

        private ProgressIndicatorViewModel progressView;

        private bool isRequired;

        private bool isNoteRequired;

        private ObservableCollection<CellMedia> items;

        private bool isCompleted;

        private bool isNoteCompleted;

        private string information;

        /// <summary>
        /// The pre-checks show the limit alert only when the current count is already above these
        /// numbers. With 30 photos, a 31st is still attempted. UpdateBtns uses its own thresholds
        /// of 4 movies and 10 items.
        /// </summary>
        private int photoLimit = 30;
        
        private int videoLimit = 4;
        #endregion

        #region Properties
        public INotificator Notificator { get; private set; }

        public bool IsRequired
        {
            get { return isRequired; }
            set { SetProperty(ref isRequired, value); }
        }

        public bool IsNoteRequired
        {
            get { return isNoteRequired; }
            set { SetProperty(ref isNoteRequired, value); }
        }

        public int MaxChar
        { get; set; } = 5000;

        public ObservableCollection<CellMedia> Items
        {
            get
            {
                return items;
            }
            set
            {
                SetProperty(ref items, value);
            }
        }

        private bool photoBtnEnabled = true;
        public bool PhotoBtnEnabled
        {
            get
            {
                return photoBtnEnabled;
            }
            set
            {
                SetProperty(ref photoBtnEnabled, value);
            }
        }
        private bool movieBtnEnabled = true;
        public bool MovieBtnEnabled
        {
            get
            {
                return movieBtnEnabled;
            }
            set
            {
                SetProperty(ref movieBtnEnabled, value);
            }
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                SetProperty(ref isCompleted, value);
            }
        }

        public bool IsNoteCompleted
        {
            get
            {
                return isNoteCompleted;
            }
            set
            {
                SetProperty(ref isNoteCompleted, value);
            }
        }

        public string Information
        {
            get { return information; }
            // Each edit re-runs validation so IsNoteCompleted tracks the text as the user types.
            set
            {
                SetProperty(ref information, value);
                CheckValidation();
            }
        }

        public bool NoteYN { get; set; }

        public ITranslatePlugin Translate { get; private set; }
        
        #endregion
        
        #region Commands

        private static IMvxMessenger messenger;
        /// <summary>
        /// The messenger is static, so it is shared by all instances and resolved on first use.
        /// </summary>
        private static IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());
        private MvxCommand takePictureCommand;
        public MvxCommand TakePictureCommand
        {
            get
            {
                return takePictureCommand ??
                       (takePictureCommand = new MvxCommand(OnTakePhoto));
            }
        }

        private MvxCommand takeMovieCommand;
        public MvxCommand TakeMovieCommand
        {
            get
            {
                return takeMovieCommand ??
                       (takeMovieCommand = new MvxCommand(OnTakeMovie));
            }
        }

        #endregion

        #region Constructor
        public CellMediaGallery(bool required, bool noteYN, bool noteRequired,
            List<TransactionFile> files = null, string defVal = null,
            ProgressIndicatorViewModel progressView = null)
        {
            if (files == null)
            {
                // With no saved files, the gallery starts as a single empty placeholder. That
                // placeholder is the one cell whose AddFromGallery is wired.
                Items = new ObservableCollection<CellMedia>()
                {
                    new CellMedia()
                    {
                        AddFromGallery = AddGalleryImage,
                        Remove = OnRemove,
                        Edit = OnEditMediaElelement
                    }
                };
            }
            else
            {
                Items = new ObservableCollection<CellMedia>(files.Select(x =>
                {
                    return new CellMedia(x)
                    {
                        Remove = OnRemove,
                        Edit = OnEditMediaElelement
                    };
                }));

                // Sets the button states and appends the placeholder for existing files. This
                // works only because every cell created from a file has a non-null File.
                UpdateBtns();
            }

            // Only this collection is subscribed. A collection assigned later, for example by
            // Reload, raises no Items notification on Add or Remove through this handler.
            Items.CollectionChanged += Items_CollectionChanged;


            Notificator = Mvx.Resolve<INotificator>();
            mediaComponent = Mvx.Resolve<IMediaComponent>();
            Translate = Mvx.Resolve<ITranslatePlugin>();
            this.progressView = progressView;

            IsRequired = required;
            Information = defVal;

            organizationRepository = Mvx.Resolve<IOrganizationRepository>();
            var organisationTask = organizationRepository.GetOrganization();
            // Waits synchronously for the organisation lookup. The name is later passed to the
            // camera when taking a photo.
            organisationName = organisationTask.Result.OrganisationName;

            NoteYN = noteYN;
            IsNoteRequired = noteRequired;

            // Runs again after IsRequired, the note flags and Information are set, because earlier
            // validation from UpdateBtns ran before those flags held their final values.
            CheckValidation();

            startItemsValueHashCode = GetItemsHashCode();
            startInformationValue = Information;
        }

        #endregion

        public bool HasValueChanged()
        {
            // && binds tighter than ||. The result is a change if the item hash sum differs, or if
            // the note differs and is not empty in both cases. For example, going from null to ""
            // reports no change.
            return
                startItemsValueHashCode != GetItemsHashCode() ||
                Information != startInformationValue &&
                (!string.IsNullOrEmpty(information) || !string.IsNullOrEmpty(startInformationValue));
        }

        public void Reload()
        {
            // Wraps the same cell objects in a new collection so that views bound to Items rebind.
            Items = new ObservableCollection<CellMedia>(Items);
        }

        #region Methods

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => Items);
        }

        private void OnRemove(CellMedia item)
        {
            Items.Remove(item);
            // Removing a filled cell frees room, so UpdateBtns can re-enable the buttons and
            // restore the placeholder.
            UpdateBtns();
        }

        /// <summary>
        /// Runs as async void from a cell command. The progress indicator is hidden on every path
        /// shown here, including the broken-file return, which hides it before leaving. Only
        /// permission failures are caught.
        /// </summary>
        private async void AddGalleryImage()
        {
            if (Items.Where(x => x.File != null && !x.File.IsMovie).Count() > photoLimit)
            {
                Notificator.ShowAlert(Translate.GetText("PictureLimit"));
                return;
            }

            progressView?.Show();
            try
            {
                var picture = await mediaComponent.GalleryPicture();
                if (picture != null)
                {

                    if (picture.IsFileBroken)
                    {

                        Notificator.ShowAlert(Translate.GetText("FileIsBroken"));
                        progressView?.Hide();
                        return;
                    }
                    // Items.Last() is the empty placeholder. Filling it means UpdateBtns finds no
                    // empty cell to remove and appends a fresh placeholder if there is room.
                    Items.Last().InsertFile(picture);

                    UpdateBtns();
                }
            }
            catch (PermissionsException p)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToStorageDeniedMessage"));
            }

            progressView?.Hide();
        }

        private async void OnTakePhoto()
        {
            if (Items.Where(x=>x.File!=null && !x.File.IsMovie).Count() > photoLimit)
            {
                Notificator.ShowAlert(Translate.GetText("PictureLimit"));
                return;
            }
            progressView?.Show();
            try
            {
                // The organisation name read in the constructor is passed to the camera call.
                var picture = await mediaComponent.TakePicture(organisationName);

                if (picture != null)
                {
                    if (picture.IsFileBroken)
                    {
                        Notificator.ShowAlert(Translate.GetText("CanNotTakePhoto"));
                        progressView?.Hide();
                        return;
                    }
                    Items.Last().InsertFile(picture);
                    UpdateBtns();
                }
            }
            catch (PermissionsException p)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToCameraDeniedMessage"));
            }
            catch (Exception e)
            {
                // Any other failure is logged rather than shown. The indicator is still hidden
                // below.
                Logger.Instance.SendLog(e);
            }

            progressView?.Hide();
        }

        /// <summary>
        /// Unlike the photo paths, this path does not show a progress indicator. Like OnTakePhoto,
        /// it logs unexpected exceptions.
        /// </summary>
        private async void OnTakeMovie()
        {
            if (Items.Where(x => x.File != null && x.File.IsMovie).Count() > videoLimit)
            {
                Notificator.ShowAlert(Translate.GetText("MovieLimit"));
                return;
            }
            try
            {
                var picture = await mediaComponent.TakeMovie();

                if (picture != null)
                {
                    if (picture.IsFileBroken)
                    {
                        Notificator.ShowAlert(Translate.GetText("CanNotTakeMovie"));

                        return;
                    }
                    Items.Last().InsertFile(picture);
                    UpdateBtns();
                }
            }
            catch (PermissionsException p)
            {
                Notificator.ShowAlert(Translate.GetText("AccessToCameraDeniedMessage"));

            }
            catch (Exception e)
            {
                Logger.Instance.SendLog(e);
            }
        }

        private void OnEditMediaElelement(CellMedia item)
        {
            // The empty placeholder is left out, so subscribers receive only cells that actually
            // hold files.
            var filteredItems = items.Where(x => !x.IsEmpty).ToList();

            Messenger.Publish(new MediaElementEditMessage(this, item, filteredItems));
        }

        /// <summary>
        /// Adds up each cell's GetHashCode. HasValueChanged compares this sum with the constructor
        /// snapshot.
        /// </summary>
        private int GetItemsHashCode()
        {
            var sum = 0;
            foreach (var item in Items)
                sum += item.GetHashCode();

            return sum;
        }

        /// <summary>
        /// Example: three filled cells plus a placeholder, then a fourth photo is inserted into the
        /// placeholder. No empty cell remains, so nothing is removed. Count is 4, so both buttons
        /// stay enabled, and a new placeholder is appended, giving 5 items. With 10 filled cells,
        /// both buttons are disabled and no placeholder is added.
        /// </summary>
        private void UpdateBtns()
        {
            #region Clear stuff

            //Check if there is already a dummy file and remove it
            if(Items.Any(x=>x.IsEmpty))
            {
                // Removes the last cell. This assumes the empty cell is last, which holds because
                // placeholders are only ever appended at the end.
                Items.Remove(Items.Last());
                RaisePropertyChanged(() => Items);
            }

            #endregion

            // After the placeholder is removed, every remaining cell must have a File, or this
            // line throws.
            var movies = Items.Where(x => x.File.IsMovie).Count();

            // The movie button turns off at exactly 4 movies or exactly 10 items.
            if (movies == 4 || items.Count==10)
            {
                MovieBtnEnabled = false;
            }
            else
            {
                MovieBtnEnabled = true;
            }

            if(items.Count==10)
            {
                PhotoBtnEnabled=false;
            }
            else
            {
                PhotoBtnEnabled= true;
            }

            // A placeholder is appended only while photos can still be added, so a full gallery
            // shows no empty slot.
            if(PhotoBtnEnabled)
            { 
                //Add new dummy file for empty file
                Items.Add(new CellMedia()
                {
                    AddFromGallery = AddGalleryImage,
                    Remove = OnRemove,
                    Edit = OnEditMediaElelement
                });
                    
                RaisePropertyChanged(() => Items);
            }
          
            CheckValidation();
        }

        private void CheckValidation()
        {
            // The placeholder is not counted, so a required gallery is complete only once at least
            // one real file exists.
            IsCompleted = (Items.Where(x => !x.IsEmpty).Count() > 0 || !IsRequired);
            IsNoteCompleted = !string.IsNullOrEmpty(Information) || !IsNoteRequired;
        }

        #endregion
    }
}
