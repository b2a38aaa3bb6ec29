/*
 * Builds a row for a control and, through its sub-controls, a whole subtree of nested CellProcess
 * rows. From a ControlObjectFacade it instead builds a row whose children are CellObject rows.
 * Each row gets an accent bar colour, "done/total" progress text, a progress colour (green 57,
 * 181, 74 when done equals total, black otherwise) and a warning flag for saved data. Update walks
 * the same tree with fresh ControlFacade data: it recomputes this row and then recurses into the
 * inner rows matched by Id, so the existing cell objects are kept.
 */
using QuaneTo.DataAccess;

using MvvmCross.Platform.UI;

using System.Linq;

namespace QuaneTo.Core
{
    public class CellProcess : CellContent
    {
        #region Properties
        public ControlFacade Item { get; private set; }
        public Control ControlItem { get; private set; }
        public ControlObjectFacade ControlObjectItem { get; private set; }

        /// <summary>
        /// Id of the parent control or location, set by the creator through an object initializer.
        /// </summary>
        public long ParentId { get; set; }
        #endregion

        #region Ctors

        public CellProcess(ControlFacade control, bool isMainProcess = false, bool isDeviation = false)
        {
            IsMainProcess = isMainProcess;
            Item = control;
            ControlItem = control;
            Name = control.ControlName;

            // The second accent marks rows with more than one object or question. A control with
            // no objects of its own but with sub-controls also gets it when its sub-controls hold
            // at least one object in total; for example, sub-control counts 0 and 2 sum to 2.
            if (control.ObjectsCount > 1 || control.QuestionCount > 1)
                BarColor = State.Branding.ListSecondAccentColor;
            else if (control.ObjectsCount == 0 && control.SubControls != null)
            {
                var allObjects = control.SubControls.Sum(x => x.ObjectsCount);
                BarColor = allObjects >= 1 ? State.Branding.ListSecondAccentColor : State.Branding.ListFirstAccentColor;
            }
            else
                BarColor = State.Branding.ListFirstAccentColor;

            if (control.SubControls != null && control.SubControls.Any())
            {
                int completedControlCount = 0;
                // Uses the same content rule as location rows: a sub-control counts when its
                // TemporaryCount is positive or when any of its own direct sub-controls has a
                // positive one. Only two levels are examined.
                foreach (var subControl in control.SubControls)
                {
                    if (subControl.TemporaryCount <= 0)
                    {
                        if (subControl.SubControls == null)
                            continue;

                        if (!subControl.SubControls.Any(x => x.TemporaryCount > 0))
                            continue;
                    }
                    completedControlCount++;
                }
                int allControlCount = control.SubControls.Count;
                Completed = completedControlCount > 0 ? string.Format("{0}/{1}", completedControlCount, allControlCount) : string.Empty;
                CompletedColor = completedControlCount == allControlCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
            }
            else
            {
                // A leaf control shows answered questions against total questions, so
                // TemporaryCount 3 and QuestionCount 3 give "3/3" in green. With 0 questions and 0
                // answers the text is empty but the colour is green.
                Completed = control.TemporaryCount > 0 ? string.Format("{0}/{1}", control.TemporaryCount, control.QuestionCount) : string.Empty;
                CompletedColor = control.TemporaryCount == control.QuestionCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
            }

            if (control.SubControls != null && control.SubControls.Any())
            {
                // Recursion: each sub-control builds its own CellProcess, which in turn builds its
                // own sub-controls, so the whole control tree is created here.
                InnerObjects = control.SubControls.Select(x => new CellProcess(x, false, isDeviation) { ParentId = control.Id }).Cast<CellContent>().ToList();

                // The warning shows when this control or any direct sub-control has saved data.
                WarningVisibility = control.SavedCount > 0;
                if (!WarningVisibility)
                    WarningVisibility = control.SubControls.Any(x => x.SavedCount > 0);
            }
            else
            {
                WarningVisibility = control.SavedCount > 0;
            }
        }

        public CellProcess(ControlObjectFacade control, bool isMainProcess = false, bool isDeviation = false)
        {
            IsMainProcess = isMainProcess;
            Name = control.ControlName;
            ControlItem = control;
            ControlObjectItem = control;
            IsExpandBlocked = true;
            Completed = string.Empty;

            if (control.Objects != null)
            {
                InnerObjects = control.Objects.Select(x => new CellObject(x, isDeviation)).Cast<CellContent>().ToList();
                // A single object hands its progress and warning to this row, which keeps the
                // first accent bar. Two or more objects, or an empty list, go to the else branch
                // and return early with the second accent bar and Expanded set.
                if (control.Objects.Count == 1)
                {
                    Completed = InnerObjects[0].Completed;
                    CompletedColor = InnerObjects[0].CompletedColor;
                    WarningVisibility = InnerObjects.Any(o => ((CellObject)o).WarningVisibility);
                }
                else
                {
                    // Zero objects give 0 of 0, which means empty text and a green colour.
                    int notEmptyObjects = control.Objects.Count(x => x.TemporaryCount > 0);
                    Completed = notEmptyObjects > 0 ? string.Format("{0}/{1}", notEmptyObjects, InnerObjects.Count) : string.Empty;
                    CompletedColor = notEmptyObjects == InnerObjects.Count ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);

                    Expanded = true;
                    BarColor = State.Branding.ListSecondAccentColor;

                    return;
                }
            }

            // Reached only when Objects is null or holds exactly one object. In the null case
            // CompletedColor is left unset.
            BarColor = State.Branding.ListFirstAccentColor;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Repeats the constructor's bar-colour and progress rules on the new data. The inner row
        /// list is not rebuilt, so added sub-controls get no row and removed ones keep theirs.
        /// </summary>
        public void Update(ControlFacade control)
        {
            Item = control;
            ControlItem = control;

            if (control.ObjectsCount > 1 || control.QuestionCount > 1)
                BarColor = State.Branding.ListSecondAccentColor;
            else if (control.ObjectsCount == 0 && control.SubControls != null)
            {
                var allObjects = control.SubControls.Sum(x => x.ObjectsCount);
                BarColor = allObjects >= 1 ? State.Branding.ListSecondAccentColor : State.Branding.ListFirstAccentColor;
            }
            else
                BarColor = State.Branding.ListFirstAccentColor;

            if (control.SubControls != null && control.SubControls.Any())
            {
                int completedControlCount = 0;
                foreach (var subControl in control.SubControls)
                {
                    if (subControl.TemporaryCount <= 0)
                    {
                        if (subControl.SubControls == null)
                            continue;

                        if (!subControl.SubControls.Any(x => x.TemporaryCount > 0))
                            continue;
                    }
                    completedControlCount++;
                }
                int allControlCount = control.SubControls.Count;
                Completed = completedControlCount > 0 ? string.Format("{0}/{1}", completedControlCount, allControlCount) : string.Empty;
                CompletedColor = completedControlCount == allControlCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
            }
            else
            {
                Completed = control.TemporaryCount > 0 ? string.Format("{0}/{1}", control.TemporaryCount, control.QuestionCount) : string.Empty;
                CompletedColor = control.TemporaryCount == control.QuestionCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
            }

            // If the row has no inner cells, the warning falls back to this control's SavedCount
            // alone, even if its sub-controls now carry saved data.
            if (control.SubControls != null && control.SubControls.Any() && InnerObjects != null && InnerObjects.Any())
            {
                // update innerObjects
                foreach (var item in InnerObjects)
                {
                    var innerProcess = item as CellProcess;
                    if (innerProcess != null)
                    {
                        // Inner rows are matched by control Id, and each match updates its own
                        // subtree recursively. Inner rows that are not CellProcess are skipped.
                        var innerControlItem = control.SubControls.FirstOrDefault(x => x.Id == innerProcess.Item.Id);
                        if (innerControlItem != null)
                            innerProcess.Update(innerControlItem);
                    }
                }
                WarningVisibility = control.SavedCount > 0;
                if (!WarningVisibility)
                    WarningVisibility = control.SubControls.Any(x => x.SavedCount > 0);
            }
            else
            {
                WarningVisibility = control.SavedCount > 0;
            }
        }
        #endregion
    }
}
