/*
 * Extends the procedure row for an indented tree shown in a flat list. Expanding or collapsing
 * calls back to the owner with the child rows and this row's Id, so the owner can insert or remove
 * them. Depth starts at 1, and children get their parent's depth plus one.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class CellSubProcedure : CellProcedure
    {
        readonly Action<List<CellProcedure>, long> onObjectsToDisplay;
        readonly Action<List<CellProcedure>, long> onObjectsToHide;
        int level;

        public int Level => level;

        /// <summary>
        /// use where report is mandatory
        /// </summary>
        public CellSubProcedure(Report report, 
            Action<List<CellProcedure>, long> onObjectsToDisplay, 
            Action<List<CellProcedure>, long> onObjectsToHide,
            MvxCommand<CellProcedure> showCellContentCommand)
            : base(report, showCellContentCommand, null)
        {
            this.onObjectsToDisplay = onObjectsToDisplay;
            this.onObjectsToHide = onObjectsToHide;
            level = 1;
        }

        public void AddInnerObject(List<CellSubProcedure> newInnerObjects)
        {
            // Runs on a thread-pool task, so InnerObjects may still hold its previous value when
            // this method returns. Children get their depth and are sorted by name before the list
            // is assigned.
            Task.Run(() =>
            {
                newInnerObjects.ForEach(x => x.level = Level + 1);
                InnerObjects = newInnerObjects.OrderBy(x => x.Name, new StringNumberComparer()).ToList<CellProcedure>();
            });
        }

        public override CellProcedure GetProceduresThatContainsText(string searchedText)
        {
            // The copy keeps the callbacks and depth, so filtered rows indent and expand like the
            // originals.
            var procedure = new CellSubProcedure(Report, onObjectsToDisplay, onObjectsToHide, ShowCellContentBaseCommand)
            {
                level = Level,
                Expanded = Expanded
            };

            return GetProceduresThatContainsText(searchedText, procedure);
        }
        protected override void OnSelection()
        {
            if (InnerObjects?.Any() == true)
            {
                // The callback runs before Expanded flips, so an expanded row hides its children
                // and a collapsed one displays them.
                if (Expanded)
                {
                    onObjectsToHide.Invoke(InnerObjects, Id);
                }
                else
                {
                    onObjectsToDisplay.Invoke(InnerObjects, Id);
                }
                Expanded = !Expanded;
            }
            else
            {
                ShowCellContentBaseCommand?.Execute(this);
            }
        }
    }

}
