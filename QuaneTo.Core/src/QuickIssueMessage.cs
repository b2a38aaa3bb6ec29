/*
 * Carries an issue value string passed separately from the sender.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class QuickIssueMessage : MvxMessage
    {
        public string IssueValue { get; private set; }

        public QuickIssueMessage(object sender, string issueValue) : base(sender)
        {
            IssueValue = issueValue;
        }
    }
}
