/*
 * Lists the entries stored for one grid question, identified by the ids given to Init, and lets
 * the user add, open, accept or delete them. Each resume reloads the category title and the
 * entries, newest first. If there are no entries and the screen was not reached by returning from
 * the grid view, a new entry is created and opened at once. Deleting an entry also clears the
 * temporary records tied to its Guid. Accept, delete and the confirmed back alert publish
 * RefreshDataMessage when entries existed, and then leave the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class GridEntriesViewModel : ProjectBaseViewModel
    {
        private IDataRepository dataRepository;
        private IEntryRepository entryRepository;
        private ITemporaryRepository temporaryRepository;

        /// <summary>
        /// These ids, set by Init, form the key for every repository query here, so Init must run
        /// before OnResume loads data.
        /// </summary>
        private long questionId;
        private long controlId;
        private long objectId;
        private long locationId;
        private long categoryId;
        private long parentControlId;

        private string title;
        private ObservableCollection<CellEntry> content;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public ObservableCollection<CellEntry> Content
        {
            get => content;
            set => SetProperty(ref content, value);
        }

        public GridEntriesViewModel(
            IDataRepository dataRepository,
            IEntryRepository entryRepository,
            ITemporaryRepository temporaryRepository) : base(false)
        {
            this.dataRepository = dataRepository;
            this.entryRepository = entryRepository;
            this.temporaryRepository = temporaryRepository;
        }

        public void Init(long questionId, long controlId, long locationId, long objectId, long categoryId, long parentControlId)
        {
            this.questionId = questionId;
            this.controlId = controlId;
            this.locationId = locationId;
            this.objectId = objectId;
            this.categoryId = categoryId;
            this.parentControlId = parentControlId;
        }

        public override void OnResume()
        {
            base.OnResume();
            // This runs on every resume, so returning from GridViewModel rebuilds Content from
            // storage.
            RunInAsync(LoadData);
        }

        MvxAsyncCommand addNewItemCommand;
        public MvxAsyncCommand AddNewItemCommand
        {
            get
            {
                return addNewItemCommand ?? (addNewItemCommand = new MvxAsyncCommand(OnAddNewItem));
            }
        }

        private async Task OnAddNewItem()
        {
            ProgressView.Show();
            try
            {
                // The new entry is read back by querying the same key and taking the last result,
                // which gives the stored entry that is then shown and opened.
                entryRepository.SaveEntry(new Entry()
                {
                    LocationId = locationId,
                    ObjectId = objectId,
                    ControlId = controlId,
                    QuestionId = questionId,
                    CategoryId = categoryId
                });
                CellEntry cellEntry = new CellEntry((await entryRepository.GetEntries(questionId, locationId, objectId, controlId, categoryId)).LastOrDefault());
                InvokeOnMainThread(() =>
                {
                    // It is inserted at index 0 to match the newest-first order used by LoadData.
                    // It is then opened straight away, so the grid view receives gridIndex 0.
                    Content.Insert(0, cellEntry);
                    SelectCommand.Execute(cellEntry);
                });
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            ProgressView.Hide();
        }

        MvxCommand acceptCommand;
        public MvxCommand AcceptCommand
        {
            get
            {
                return acceptCommand ?? (acceptCommand = new MvxCommand(OnAccept));
            }
        }

        private void OnAccept()
        {
            ProgressView.Show();
            try
            {
                // With an empty Content nothing is saved or published, but the screen still
                // closes.
                if (Content != null && Content.Count > 0)
                {
                    foreach (CellEntry cell in Content)
                    {
                        // Marking entries as accepted keeps them from being removed by the
                        // clearing in OnBack, which deletes only unaccepted entries.
                        cell.Item.IsAccepted = true;
                    }
                    entryRepository.SaveEntries(CellEntry.ToEntryList(Content.ToList()));
                    Messenger.Publish(new RefreshDataMessage(this));
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            ProgressView.Hide();
            // This calls the base OnBack directly, skipping this class's override, so no alert is
            // shown after accepting.
            base.OnBack();
        }

        MvxCommand deleteCommand;
        public MvxCommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new MvxCommand(() =>
                {
                    RunInAsync(OnDelete);
                }));
            }
        }

        private async Task OnDelete()
        {
            ProgressView.Show();
            try
            {
                // Every entry under the key is deleted, accepted or not, unlike the clearing in
                // OnBack.
                List<Entry> entries = await entryRepository.GetEntries(questionId, locationId, objectId, controlId, categoryId);
                foreach (Entry entry in entries)
                {
                    // The temporary records linked to the entry's Guid are cleared before the
                    // entry itself.
                    List<Temporary> transactions = temporaryRepository.GetTemporaries(objectId, locationId, controlId, entry.Guid);
                    if (transactions != null && transactions.Count > 0)
                    {
                        foreach (Temporary transaction in transactions)
                        {
                            temporaryRepository.ClearTemporary(transaction.Guid);
                        }
                    }
                    entryRepository.ClearEntry(entry.Guid);
                }

                if (entries != null && entries.Count > 0)
                {
                    // The refresh is published only when at least one entry was removed.
                    Messenger.Publish(new RefreshDataMessage(this));
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
            ProgressView.Hide();
            // As in OnAccept, the base OnBack is used so the clear-on-back alert is not shown.
            base.OnBack();
        }

        /// <summary>
        /// This is an async void override, so errors are caught inside, where ExceptionHandler
        /// reports them. With no stored entries it navigates back at once. Otherwise it leaves only
        /// through the alert callback, which clears unaccepted entries and their temporaries,
        /// publishes a refresh, then navigates back.
        /// </summary>
        protected override async void OnBack()
        {
            try
            {
                List<Entry> entries = await entryRepository.GetEntries(questionId, locationId, objectId, controlId, categoryId);
                if (entries != null && entries.Any())
                {
                    Notificator.ShowAlert(Translate.GetText("ClearOnBackAlert"), Translate.GetText("Yes"), Translate.GetText("No"), () =>
                    {
                        foreach (Entry entry in entries)
                        {
                            if (!entry.IsAccepted)
                            {
                                List<Temporary> transactions = temporaryRepository.GetTemporaries(objectId, locationId, controlId, entry.Guid);
                                if (transactions != null && transactions.Count > 0)
                                {
                                    foreach (Temporary item in transactions)
                                    {
                                        temporaryRepository.ClearTemporary(item.Guid);
                                    }
                                }
                                entryRepository.ClearEntry(entry.Guid);
                            }
                        }

                        if (entries != null && entries.Any())
                        {
                            Messenger.Publish(new RefreshDataMessage(this));
                        }

                        base.OnBack();
                    });
                }
                else
                {
                    base.OnBack();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        MvxCommand<CellEntry> selectCommand;
        public MvxCommand<CellEntry> SelectCommand
        {
            get
            {
                return selectCommand ?? (selectCommand = new MvxCommand<CellEntry>(OnSelect));
            }
        }

        private void OnSelect(CellEntry entry)
        {
            // gridIndex is the entry's position in Content. Since rows run newest first, the entry
            // with the highest Id gets 0.
            GalnolioShowViewModel<GridViewModel>(new
            {
                questionId = entry.Item.QuestionId,
                controlId = entry.Item.ControlId,
                locationId = entry.Item.LocationId,
                objectId = entry.Item.ObjectId,
                categoryId = entry.Item.CategoryId,
                guid = entry.Item.Guid,
                parentControlId = parentControlId,
                gridIndex = Content.IndexOf(entry)
            });
        }

        private async Task LoadData()
        {
            try
            {
                Category category = await dataRepository.GetCategory(questionId, locationId, objectId, controlId, categoryId, parentControlId);
                Title = category.CategoryName;
                // Content is replaced with a fresh collection before loading, so repeated resumes
                // do not duplicate rows.
                Content = new ObservableCollection<CellEntry>();
                List<Entry> content = await entryRepository.GetEntries(questionId, locationId, objectId, controlId, categoryId);
                if (content != null && content.Count > 0)
                {
                    // For example, stored Ids 3, 7 and 5 become 7, 5 and 3.
                    content = content.OrderByDescending(x => x.Id).ToList();
                    // The flag is reset in both branches, so it affects only the single load that
                    // follows a return from the grid view.
                    if (State.IsBackFromGridView)
                    {
                        State.IsBackFromGridView = false;
                    }
                    InvokeOnMainThread(() =>
                    {
                        // Rows are added on the main thread because Content is bound to the view.
                        foreach (Entry item in content)
                        {
                            Content.Add(new CellEntry(item));
                        }
                    });
                }
                else
                {
                    if (State.IsBackFromGridView)
                    {
                        State.IsBackFromGridView = false;
                    }
                    else
                    {
                        // A new entry is created only when the screen was not reached from the
                        // grid view, so leaving that view with nothing saved does not immediately
                        // open another new entry.
                        await OnAddNewItem();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }
    }
}
