/*
 * Builds a row for one object. The bar colour shows whether it has more than one question and the
 * warning flag shows whether anything is saved. Progress reads TemporaryCount/QuestionCount, so 2
 * of 5 gives "2/5" in black and 5 of 5 turns green.
 */
using QuaneTo.DataAccess;

using MvvmCross.Platform.UI;


namespace QuaneTo.Core
{
    public class CellObject : CellContent
    {
        public ObjectFacade Item { get; private set; }

        public CellObject(ObjectFacade obj, bool isDeviation = false)
        {
            Item = obj;
            Name = obj.ObjectName;

            if (obj.QuestionCount > 1)
                BarColor = State.Branding.ListSecondAccentColor;
            else
                BarColor = State.Branding.ListFirstAccentColor;

            MarkedChecklistRequired = obj.MarkedFullChecklistRequired;
            WarningVisibility = obj.SavedCount > 0;
            Completed = obj.TemporaryCount > 0 ? string.Format("{0}/{1}", obj.TemporaryCount, obj.QuestionCount) : string.Empty;
            CompletedColor = obj.TemporaryCount == obj.QuestionCount ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
        }
    }
}
