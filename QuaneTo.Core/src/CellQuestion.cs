/*
 * Presents one question as a list row. Its name, progress text and progress colour are fixed when
 * it is built from a QuestionFacade, while the warning, blocked and event-state flags are read
 * live from the question and the optional EventItem. Its three commands only publish messenger
 * messages carrying this row and leave the handling to subscribers. Because the computed flags
 * raise no notifications of their own, RefreshItem must be called after the underlying data
 * changes so that bindings re-read them.
 */
using QuaneTo.DataAccess;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.UI;

namespace QuaneTo.Core
{
    public class CellQuestion : BaseMvxNotifyPropertyChanged
    {
        #region Fields
        private bool isIssueHistory;
        private static IMvxMessenger messenger = null;
        #endregion

        #region Properties
        public EventItem EventItem { get; set; }
        public QuestionFacade Item { get; set; }
        public string Name { get; set; }
        public string Completed { get; set; }

        public bool WarningVisibility
        {
            // Shows a warning only for questions that have temporary answers and are not locked.
            get { return Item.TemporaryCount > 0 && !Item.IsLocked; }
        }

        public MvxColor CompletedColor { get; set; }

        public int ActionButtonsCount
        {
            get
            {
                // One button is always present, plus a second one when issue history is shown.
                int count = 1;
                if (IsIssueHistory)
                    count++;
                return count;
            }
        }

        public bool IsIssueHistory
        {
            get { return isIssueHistory; }
            set { SetProperty(ref isIssueHistory, value); }
        }

        public bool OnlyCalendar => Item.OnlyCalendar;

        public bool IsBlocked
        {
            get { return Item != null && Item.IsBlocked; }
        }

        public bool IsDoneOrInProgress
        {
            get { return EventItem != null && EventItem.IsDoneOrInProgress; }
        }

        /// <summary>
        /// Without an EventItem the state falls back to Default.
        /// </summary>
        public EventItemStateEnum EventState
        {
            get { return EventItem != null ? EventItem.EventState : EventItemStateEnum.Default; }
        }

        IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                    messenger = Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }
        #endregion

        public CellQuestion(QuestionFacade question, EventItem eventItem = null, bool isDeviation = false)
        {
            Item = question;
            EventItem = eventItem;
            Name = question.QuestionName;
            // Empty when both element counts are 0 or when nothing is temporarily answered.
            // Otherwise, for example, 3 completed of 4 required with TemporaryCount 1 gives "3/4"
            // in black.
            Completed = ((question.CompletedElements == 0 && question.RequiredElements == 0) || Item.TemporaryCount == 0) ? string.Empty : string.Format("{0}/{1}", question.CompletedElements, question.RequiredElements);
            CompletedColor = question.CompletedElements == question.RequiredElements ? new MvxColor(57, 181, 74) : new MvxColor(0, 0, 0);
        }

        #region Commands
        MvxCommand issueHistoryCommand;
        public MvxCommand IssueHistoryCommand
        {
            get => issueHistoryCommand ?? (issueHistoryCommand = new MvxCommand(() =>
            {
                Messenger.Publish(new ShowIssueHistoryMessage(this));
            }));
        }

        MvxCommand<CellQuestion> selectionCommand;
        public MvxCommand<CellQuestion> SelectionCommand
        {
            // The command parameter is ignored, and the message always carries this row.
            get => selectionCommand ?? (selectionCommand = new MvxCommand<CellQuestion>((sender) =>
            {
                Messenger.Publish(new SelectObjectItemMessage(this));
            }));
        }

        MvxCommand clearCommand;
        public MvxCommand ClearCommand
        {
            get => clearCommand ?? (clearCommand = new MvxCommand(() =>
            {
                Messenger.Publish(new ClearObjectItemMessage(this));
            }));
        }
        #endregion

        public void RefreshItem()
        {
            // Raises change notifications for every property, which is how the computed properties
            // above get refreshed in the view.
            RaiseAllPropertiesChanged();
        }
    }
}
