/*
 * Models one row in a procedure list that can hold nested rows, expand and collapse, and raise
 * commands for showing content, info and a PDF. A row is built either from a report type, which
 * leaves Report null, or from a report. Searching builds a filtered copy of the tree and leaves
 * the original unchanged. Each node copies itself, filters its children recursively, and is kept
 * when it or any descendant matches.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Core
{
    public class CellProcedure : BaseMvxNotifyPropertyChanged
    {
        /// <summary>
        /// Supplied by the owner. Every content-showing path ends by executing it with this row.
        /// </summary>
        protected readonly MvxCommand<CellProcedure> ShowCellContentBaseCommand;
        protected readonly Action<Report> LoadPdfForReportCommand;


        bool expanded;
        List<CellProcedure> innerObjects;
        bool showPdfButton;
        ITranslatePlugin translate;
        MvxCommand showCellContentCommand;
        MvxCommand selectionCommand;
        MvxCommand infoCommand;
        MvxCommand pdfCommand;


        public Report Report { get; }
        public long Id { get; set; }
        public bool IsDropDown { get => InnerObjects != null && InnerObjects.Count > 0; }
        public bool Expanded { get => expanded; set => SetProperty<bool>(ref expanded, value); }
        public List<CellProcedure> InnerObjects { get => innerObjects; set => SetProperty<List<CellProcedure>>(ref innerObjects, value); }
        public string Name { get; set; }

        /// <summary>
        /// Shown only for rows that have children and whose report has at least one category with a
        /// non-empty Note.
        /// </summary>
        public bool ShowInfoButton => IsDropDown && Report.Categories?.Any(x => !string.IsNullOrEmpty(x.Note)) == true;
        public bool ShowPdfButton { get => showPdfButton; set => SetProperty<bool>(ref showPdfButton, value); }
        public bool SwipeIsEnabled => ShowInfoButton || ShowPdfButton;
        public MvxColor BarColor => new MvxColor(0, 158, 150);

        public ITranslatePlugin Translate => translate ?? (translate = Mvx.Resolve<ITranslatePlugin>());

        public MvxCommand ShowCellContentCommand => showCellContentCommand ?? (showCellContentCommand = new MvxCommand(OnShowCellContent));
        public MvxCommand SelectionCommand => selectionCommand ?? (selectionCommand = new MvxCommand(OnSelection));
        public MvxCommand InfoCommand => infoCommand ?? (infoCommand = new MvxCommand(OnInfo));
        public MvxCommand PdfCommand => pdfCommand ?? (pdfCommand = new MvxCommand(OnPdf));

        /// <summary>
        /// use where report type id from datatbase is mandatory
        /// </summary>
        public CellProcedure(ReportType reportType, MvxCommand<CellProcedure> showCellContentCommand)
        {
            Name = reportType.ReportTypeName;
            Id = reportType.ReportTypeId;
            ShowCellContentBaseCommand = showCellContentCommand;
            ShowPdfButton = false;
        }
        /// <summary>
        /// use where report from datatbase is mandatory
        /// </summary>
        public CellProcedure(Report report, MvxCommand<CellProcedure> showCellContentCommand, Action<Report> loadPdfForReportCommand)
        {
            Report = report;
            ShowCellContentBaseCommand = showCellContentCommand;
            LoadPdfForReportCommand = loadPdfForReportCommand;
            Name = report.RoutineTitle;
            Id = report.ReportDocumentId;
            // The PDF action is offered only when a loader was passed in.
            ShowPdfButton = loadPdfForReportCommand != null;
        }

        public virtual CellProcedure GetProceduresThatContainsText(string searchedText)
        {
            // The copy keeps the expanded state, so the filtered tree opens the same way.
            var cellProcedure = new CellProcedure(Report, ShowCellContentBaseCommand, LoadPdfForReportCommand)
            {
                Expanded = Expanded,
            };
            return GetProceduresThatContainsText(searchedText, cellProcedure);
        }

        protected CellProcedure GetProceduresThatContainsText(string searchedText, CellProcedure searchedProcedure)
        {
            // Each child returns its own filtered copy or null. Nulls are dropped, so an empty
            // list means no child matched.
            searchedProcedure.InnerObjects = InnerObjects?.Select(x => x.GetProceduresThatContainsText(searchedText))
              .Where(x => x != null).ToList();

            // Matching is case-insensitive on the name or on any category PlainTextNote. For
            // example, searching "valve" under "Pumps" with children "Valve A" and "Seal" keeps
            // the "Valve A" copy and drops "Seal". "Pumps" is kept because its filtered children
            // are not empty.
            if ((Name.Contains(searchedText, StringComparison.OrdinalIgnoreCase)
                || Report.Categories?.FirstOrDefault(x => x.PlainTextNote.Contains(searchedText, StringComparison.OrdinalIgnoreCase)) != null)
                || searchedProcedure.InnerObjects?.Any() == true)
            {
                return searchedProcedure;
            }

            return null;
        }

        void OnPdf() => LoadPdfForReportCommand?.Invoke(Report);
        void OnShowCellContent() => ShowCellContentBaseCommand?.Execute(this);
        /// <summary>
        /// Goes through ShowCellContentCommand, so info and plain content reach the same owner
        /// command.
        /// </summary>
        void OnInfo() => ShowCellContentCommand?.Execute(this);
        protected virtual void OnSelection()
        {
            // Rows with children toggle open or closed, and leaf rows show their content.
            if (InnerObjects?.Any() == true)
            {
                Expanded = !Expanded;
            }
            else
            {
                ShowCellContentCommand?.Execute(this);
            }
        }
    }
}
