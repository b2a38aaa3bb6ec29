/*
 * A selectable chat task that is editable by default. Each real change of its selection publishes
 * a ChatTaskListSelectionMessage carrying the task through the MvvmCross messenger. All instances
 * share one messenger, resolved on first use.
 */
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CheckTask : ChatTaskList
    {
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    ChangeSelection(value);
                }
            }
        }

        private static IMvxMessenger messenger;
        public static IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }
                return messenger;
            }
        }

        public CheckTask(bool isSelected)
        {
            IsEditable = true;
            // The field is set before the property, so the setter sees no change and constructing
            // a CheckTask never publishes a selection message.
            this.isSelected = isSelected;
            IsSelected = isSelected;
        }

        void ChangeSelection(bool selected)
        {
            Messenger.Publish(new ChatTaskListSelectionMessage(this));
        }
    }
}
