/*
 * Backs one row of a selectable list. A row can hold child rows, expand in place, be blocked, or
 * show an issue-history action. CellContent keeps the row's bindable state. Its SelectionCommand
 * decides, through OnSelection, whether a tap selects one child directly, toggles expansion, or
 * publishes a selection message on the shared messenger. CellContact is a CellContent built from a
 * Contact. It is sent as a procedure selection rather than a content selection. Both types raise
 * property-change notifications so bound views update.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;

namespace QuaneTo.Core
{
    /// <summary>
    /// Row for a contact; its values are read from the Contact once in the constructor, and the
    /// contact's Name fills the base Name property.
    /// </summary>
    public class CellContact : CellContent
    {
        public string FirstName { get; set; }
        public string Group { get; set; }
        public string Site { get; set; }
        public string PhoneNumber { get; set; }
        public ITranslatePlugin Translate { get; private set; }

        public CellContact(Contact contact, ITranslatePlugin translate)
        {
            this.FirstName = contact.FirstName;
            this.Group = contact.Group;
            this.Site = contact.Site;
            this.PhoneNumber = contact.Phone;
            this.Name = contact.Name;
            // Contact rows take their bar color from the branding's second list accent color
            // instead of the base default.
            this.BarColor = State.Branding.ListSecondAccentColor;
            this.Translate = translate;
        }
    }

    public class CellContent : BaseMvxNotifyPropertyChanged
    {
        private List<CellContent> innerObjects;
        public bool IsMainProcess;
        public bool IsTopProcess;
        private bool warningVisibility = false;
        private bool isExpandBlocked = false;
        private bool expanded = false;
        private bool markedChecklistRequired;
        private bool isChecklistRequired;
        private string completed;
        /// <summary>
        /// Static, so one messenger instance is shared by every cell; it is resolved lazily through
        /// the Messenger property on first use.
        /// </summary>
        private static IMvxMessenger messenger;
        private bool blocked;
        private bool isIssueHistory;
        private MvxCommand issueHistoryCommand;
        private MvxCommand selectionCommand;

        public List<CellContent> InnerObjects
        {
            get { return this.innerObjects; }
            set { this.SetProperty(ref this.innerObjects, value); }
        }

        /// <summary>
        /// True only for a main-process row that has at least one child; a non-main row with
        /// children never counts as a drop-down.
        /// </summary>
        public bool IsDropDown
        {
            get { return InnerObjects != null && InnerObjects.Count > 0 && IsMainProcess; }
        }
        /// <summary>
        /// The expand control shows only when the row is a drop-down and expansion has not been
        /// blocked.
        /// </summary>
        public bool IsExpandVisible{
            get{ return IsDropDown && !IsExpandBlocked; }
        }
        public bool WarningVisibility
        {
            get { return warningVisibility; }
            set { SetProperty(ref warningVisibility, value); }
        }

        public bool IsExpandBlocked
        {
            get { return isExpandBlocked; }
            set{ SetProperty(ref isExpandBlocked, value); }
        }

        public bool Expanded
        {
            get { return this.expanded; }
            set { SetProperty(ref this.expanded, value); }
        }
        public bool MarkedChecklistRequired
        {
            get { return this.markedChecklistRequired; }
            set { this.SetProperty(ref this.markedChecklistRequired, value); }
        }
        public bool IsChecklistRequired
        {
            get { return this.isChecklistRequired; }
            set { this.SetProperty(ref this.isChecklistRequired, value); }
        }
        public string Completed
        {
            get { return this.completed; }
            // Raises a change notification on every assignment, even when the value is unchanged,
            // unlike the SetProperty-based setters.
            set
            {
                this.completed = value;
                this.RaisePropertyChanged(() => this.Completed);
            }
        }

	    public string Name { get; set; }
        public MvxColor BarColor
        {
            get => this.barColor;
            set => this.SetProperty(ref this.barColor, value);
        }
        public MvxColor CompletedColor
        {
            get => this.completedColor;
            set => this.SetProperty(ref this.completedColor, value);
        }
        /// <summary>
        /// Both colors default to opaque black (alpha 255) until a subclass or caller sets them.
        /// </summary>
        MvxColor barColor= new MvxColor(0, 0, 0, 255);
        public MvxColor completedColor = new MvxColor(0, 0, 0, 255);

        private IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        public bool Blocked
        {
            get => this.blocked;
            set => this.SetProperty(ref this.blocked, value);
        }

        /// <summary>
        /// Counts the extra action buttons the row shows; with only the issue-history action, the
        /// result is 1 when IsIssueHistory is true and 0 otherwise.
        /// </summary>
        public int ActionButtonsCount
        {
            get
            {
                int count = 0;

                if (IsIssueHistory)
                    count = count + 1;

                return count;
            }
        }

        public bool IsIssueHistory
        {
            get => isIssueHistory;
            set => this.SetProperty(ref this.isIssueHistory, value);
        }

        /// <summary>
        /// Created once and cached; executing it publishes a ShowIssueHistoryMessage carrying this
        /// cell.
        /// </summary>
        public MvxCommand IssueHistoryCommand =>
            issueHistoryCommand ??
            (issueHistoryCommand = new MvxCommand(() => Messenger.Publish(new ShowIssueHistoryMessage(this))));

        public MvxCommand SelectionCommand => selectionCommand ?? (selectionCommand = new MvxCommand(OnSelection));

        /// <summary>
        /// Does nothing while Blocked. Otherwise the first matching case wins: direct child
        /// selection, expand toggle, contact selection, or plain selection of this row.
        /// </summary>
        protected void OnSelection()
        {
            if (!this.Blocked)
            {
                // When expansion is blocked and the only child is a CellObject, that child is
                // selected directly, skipping a one-item drop-down.
                if (this.IsExpandBlocked && this.InnerObjects != null && this.InnerObjects.Count == 1 && this.InnerObjects.FirstOrDefault() is CellObject)
                    this.Messenger.Publish(new SelectedCellContentMessage(this.InnerObjects.FirstOrDefault()));
                else if (IsExpandVisible)
                {
                    Expanded = !this.expanded;
                }
                else if (this is CellContact)
                {
                    this.Messenger.Publish(new SelectedCellProcedureMessage(this));
                }
                else
                    this.Messenger.Publish(new SelectedCellContentMessage(this));
            }
        }
    }
}
