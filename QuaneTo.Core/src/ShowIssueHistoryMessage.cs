/*
 * Accepts a sender that is either a CellContent or a CellQuestion and fills the matching property,
 * leaving the other null. Any other sender makes the constructor throw an exception naming both
 * allowed types.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ShowIssueHistoryMessage : MvxMessage
    {
        public CellContent CellContent { get; private set; }
        public CellQuestion CellQuestion { get; private set; }

        public ShowIssueHistoryMessage(object sender) : base(sender)
        {
            if (sender is CellContent)
            {
                CellContent = sender as CellContent;
            }
            else if (sender is CellQuestion)
            {
                CellQuestion = sender as CellQuestion;
            }          
            else
            {
                throw new Exception("Sender must be a CellContent or CellQuestion type");
            }
        }
    }
}
