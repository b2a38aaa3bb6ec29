/*
 * Init takes the ids that place the row (question, control, location, object, grid category,
 * parent control), the entry's guid and the row's index, and must be called before the view
 * resumes, because LoadData reads them. The first OnResume loads the category and the row's saved
 * draft and builds one cell per grid column, prefilled from that draft. OnAccept checks every
 * cell, writes the answers back as a locked draft, copies the first non-empty answers onto the
 * entry for the list, and goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    /// <summary>
    /// Edits one entry (row) of a grid category: one cell per grid column. Accepting stores the
    /// row as the entry's draft and shows its first values in the entry list.
    /// </summary>
    public class GridViewModel : ProjectBaseViewModel
    {
        private readonly IEntryRepository entryRepository;

        /// <summary>
        /// These ids come from Init and are copied unchanged into the repository lookups, into each
        /// column's Category and into the saved row.
        /// </summary>
        private long questionId;
        private long controlId;
        private long locationId;
        private long objectId;
        private long categoryId;
        private long parentControlId;
        private string guid;
        /// <summary>
        /// Zero-based, so the title shows gridIndex + 1: index 0 gives "Name 1".
        /// </summary>
        private int gridIndex;
        /// <summary>
        /// The draft found by LoadData; OnAccept writes into this object when it exists, otherwise
        /// into a new Temporary.
        /// </summary>
        private Temporary temporary;

        private string title;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        private List<object> content;
        /// <summary>
        /// Stays null until the first load ends; OnResume uses the null to tell that nothing has
        /// been loaded yet.
        /// </summary>
        public List<object> Content
        {
            get => content;
            set => SetProperty(ref content, value);
        }

        private MvxCommand acceptCommand;
        public MvxCommand AcceptCommand => acceptCommand ?? (acceptCommand = new MvxCommand(() => RunInAsync(OnAccept)));

        public GridViewModel(IEntryRepository entryRepository) : base(false)
        {
            this.entryRepository = entryRepository;
        }

        /// <summary>
        /// Only stores the values; nothing is loaded here.
        /// </summary>
        public void Init(long questionId, long controlId, long locationId, long objectId, long categoryId, string guid, long parentControlId, int gridIndex)
        {
            this.questionId = questionId;
            this.controlId = controlId;
            this.locationId = locationId;
            this.objectId = objectId;
            this.categoryId = categoryId;
            this.guid = guid;
            this.parentControlId = parentControlId;
            this.gridIndex = gridIndex;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Later resumes skip the reload, so answers typed before leaving and coming back are
            // not replaced by the saved draft.
            if (Content == null)
            {
                RunInAsync(LoadData);
            }
        }

        private async Task LoadData()
        {
            try
            {
                var category = await dataRepository.GetCategory(questionId, locationId, objectId, controlId, categoryId, parentControlId);
                // Entries are listed newest first, so the first one shown is row 1.
                Title = category.CategoryName + " " + (gridIndex + 1);
                // Null for a row that has never been saved; every cell then starts with no value.
                temporary = temporaryRepository.GetTemporaries(objectId, locationId, controlId, guid).FirstOrDefault();

                // Columns without a SortPriority go last (long.MaxValue), and a missing column
                // list gives an empty screen.
                var columns = (category.GridElementList ?? new List<GridElement>()).OrderBy(x => x.SortPriority ?? long.MaxValue).Select(ToCategory).ToList();
                // Without an organization the premium scanner counts as off.
                var isPremiumScanner = (await organizationRepository.GetOrganization())?.PremiumScanner ?? false;
                var cells = new List<object>();
                foreach (var column in columns)
                {
                    var value = temporary?.Categories?.FirstOrDefault(x => x.CategoryID == column.CategoryId)?.CategoryAnswer;
                    var cell = BaseQuestionViewModel.CreateCategoryCell(column, value, columns, isPremiumScanner, null);
                    // CreateCategoryCell can return null; such a column gets no cell, so it is
                    // neither checked nor saved.
                    if (cell != null)
                    {
                        cells.Add(cell);
                    }
                }
                // Content is bound to the view, so it is set on the main thread.
                InvokeOnMainThread(() => Content = cells);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// A grid column is shown as a category of its own.
        /// </summary>
        private Category ToCategory(GridElement element)
        {
            return new Category
            {
                CategoryId = element.Id,
                CategoryName = element.Name,
                CategoryType = element.Type,
                CategoryIsMandatory = element.IsMandatory,
                DefaultValue = element.DefaultValue,
                MinSize = element.MinSize,
                MaxSize = element.MaxSize,
                Validation = element.Validation,
                DimID = element.DimID,
                DimName = element.DimName,
                DimType = element.DimType,
                RequiredSelectItemFromList = element.RequiredSelectItemFromList,
                SuggestionList = new List<Suggestion>(),
                QuestionId = questionId,
                LocationId = locationId,
                ObjectId = objectId,
                ControlId = controlId
            };
        }

        private async Task OnAccept()
        {
            // Only ICellCategory cells are checked and saved.
            var cells = (Content ?? new List<object>()).OfType<ICellCategory>().ToList();
            var missing = cells.Where(x => !x.IsValid()).Select(x => x.Category.CategoryName).ToList();
            // All invalid cells are named together, one per line under the alert text, and nothing
            // is saved.
            if (missing.Any())
            {
                Notificator.ShowAlert(Translate.GetText("EnterMissingFieldsText") + "\n" + missing.ListToString("\n"), Translate.GetText("Ok"), null);
                return;
            }

            try
            {
                var row = temporary ?? new Temporary();
                row.QuestionsId = questionId;
                row.ObjectId = objectId;
                row.LocationId = locationId;
                row.ControlId = controlId;
                row.EntryGuid = guid;
                row.GridCategoryId = categoryId;
                // The row's file list is always replaced by an empty one.
                row.Files = new List<TransactionFile>();
                row.Categories = cells.Select(x => new TransactionCategory
                {
                    CategoryID = (int?)x.Category.CategoryId,
                    CategoryAnswer = x.Value,
                    WasMandatory = x.IsRequired,
                    IsValid = x.IsValid()
                }).ToList();
                row.CalculateCompletedElementsForGrid();
                // Locked, so the row is never taken for the question's own unlocked draft.
                row.IsLocked = true;
                temporaryRepository.SaveTemporary(row);

                // With no entry for the guid, only the draft is saved.
                var entry = await entryRepository.GetEntry(guid);
                if (entry != null)
                {
                    // Empty answers are skipped, so answers "", "A", "B" in column order give Name
                    // "A", SecondValue "B" and null for the rest.
                    var values = cells.Select(x => x.Value).Where(x => !string.IsNullOrEmpty(x)).ToList();
                    entry.Name = values.ElementAtOrDefault(0);
                    entry.SecondValue = values.ElementAtOrDefault(1);
                    entry.ThirdValue = values.ElementAtOrDefault(2);
                    entry.ForthValue = values.ElementAtOrDefault(3);
                    entryRepository.SaveEntry(entry);
                }

                // Leaves the screen only after both saves; on an exception ExceptionHandler runs
                // and the screen stays open.
                InvokeOnMainThread(OnBack);
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Tells the entry list that the user comes back from a row, so it does not open a new one.
        /// </summary>
        protected override void OnBack()
        {
            // Set before base.OnBack, so the flag is already in place when the entry list shows
            // again.
            State.IsBackFromGridView = true;
            base.OnBack();
        }
    }
}
