/*
 * Builds a list row for a location, either from a LocationFacade whose controls become nested
 * CellProcess rows or from a LocationObjectFacade whose objects become CellObject rows. Each row
 * gets a name, an accent bar colour, progress text, a progress colour and a warning flag. Progress
 * is written as "done/total" and is coloured green (57, 181, 74) when done equals total and black
 * otherwise. Update refreshes a row built from a LocationFacade in place and passes each control
 * on to the matching inner CellProcess, so the existing cell objects are kept.
 */
using QuaneTo.DataAccess;

using MvvmCross.Platform.UI;

using System.Linq;

namespace QuaneTo.Core
{
    public class CellLocation : CellContent
    {
        public LocationFacade Item { get; private set; }
        public Location LocationItem { get; private set; }
        public LocationObjectFacade LocationObjectItem { get; private set; }

        public CellLocation(LocationFacade control, bool isDeviation = false)
        {
            Item = control;
            LocationItem = control;
            Name = control.LocationName;
            IsMainProcess = true;
            BarColor = State.Branding.ListSecondAccentColor;
            Completed = string.Empty;

            long controlCount = 0;
            long completedControlCount = 0;
            bool controlContent = false;

            if (control.Controls != null && control.Controls.Any())
            {
                // Each control becomes a non-main CellProcess tied to this location through
                // ParentId. LocationID must have a value whenever there are controls, because
                // .Value is read on it.
                InnerObjects = control.Controls.Select(x => new CellProcess(x, false, isDeviation) { BarColor = State.Branding.ListSecondAccentColor, ParentId = control.LocationID.Value }).Cast<CellContent>().ToList();
                WarningVisibility = InnerObjects.Any(p => p is CellProcess && ((CellProcess)p).Item.SavedCount > 0);

                controlCount = control.Controls.Count;
                // A control counts as having content when its own TemporaryCount is positive or,
                // failing that, when any direct sub-control has a positive TemporaryCount; deeper
                // levels are not looked at. Example: with three controls, one with TemporaryCount
                // 2 and one whose sub-control has TemporaryCount 1, the row shows "2/3" in black.
                foreach (var controlItem in control.Controls)
                {
                    if (controlItem.TemporaryCount <= 0)
                    {
                        if (controlItem.SubControls == null)
                            continue;

                        if (!controlItem.SubControls.Any(x => x.TemporaryCount > 0))
                            continue;
                    }

                    controlContent = true;
                    completedControlCount++;
                }
            }

            Completed = controlContent ? string.Format("{0}/{1}", completedControlCount, controlCount) : string.Empty;
            // With no controls both counts stay 0, so Completed is empty and the colour is still
            // green.
            CompletedColor = completedControlCount == controlCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
        }

        public CellLocation(LocationObjectFacade location, bool isDeviation = false)
        {
            Name = location.LocationName;
            LocationItem = location;
            LocationObjectItem = location;
            IsMainProcess = true;
            IsExpandBlocked = true;
            Completed = string.Empty;

            if (location.Objects != null)
            {
                InnerObjects = location.Objects.Select(x => new CellObject(x, isDeviation)).Cast<CellContent>().ToList();
                // A single object lends its own progress text and colour to the location row, and
                // the row keeps the first accent bar set below. Two or more objects, and also an
                // empty list, take the else branch.
                if (location.Objects.Count == 1)
                {
                    Completed = InnerObjects[0].Completed;
                    CompletedColor = InnerObjects[0].CompletedColor;
                    WarningVisibility = location.Objects[0].SavedCount > 0;
                }
                else
                {
                    // Counts the objects that have temporary answers. An empty list gives 0 of 0,
                    // which means empty text, a green colour and an expanded row.
                    int validLocationObject = location.Objects.Count(x => x.TemporaryCount > 0);
                    Completed = validLocationObject > 0 ? string.Format("{0}/{1}", validLocationObject, InnerObjects.Count) : string.Empty;
                    CompletedColor = validLocationObject == InnerObjects.Count ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);

                    Expanded = true;
                    BarColor = State.Branding.ListSecondAccentColor;

                    // Returning here keeps the second accent bar, so only the null and
                    // single-object cases reach the first-accent assignment below. When Objects is
                    // null, CompletedColor is never set.
                    return;
                }
            }

            BarColor = State.Branding.ListFirstAccentColor;
        }

        /// <summary>
        /// Expects a row built from a LocationFacade, because every inner object is cast to
        /// CellProcess. Controls without a matching inner cell are still counted but get no row,
        /// and cells whose control is gone are left untouched.
        /// </summary>
        public void Update(LocationFacade control)
        {
            Item = control;
            LocationItem = control;

            long controlCount = 0;
            long completedControlCount = 0;
            bool controlContent = false;

            if (control.Controls != null && control.Controls.Any())
            {
                controlCount = control.Controls.Count;
                foreach (var controlItem in control.Controls)
                {
                    var innerObject = InnerObjects?.FirstOrDefault(x => ((CellProcess)x).Item.Id == controlItem.Id);
                    if (innerObject != null)
                        ((CellProcess)innerObject).Update(controlItem);

                    if (controlItem.TemporaryCount <= 0)
                    {
                        if (controlItem.SubControls == null)
                            continue;

                        if (!controlItem.SubControls.Any(x => x.TemporaryCount > 0))
                            continue;
                    }

                    controlContent = true;
                    completedControlCount++;
                }
            }

            // The warning is recomputed from the inner cells after they have been updated, so it
            // reflects their new SavedCount values.
            if (InnerObjects != null)
                WarningVisibility = InnerObjects.Any(p => p is CellProcess && ((CellProcess)p).Item.SavedCount > 0);

            Completed = controlContent ? string.Format("{0}/{1}", completedControlCount, controlCount) : string.Empty;
            CompletedColor = completedControlCount == controlCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
        }
    }
}
