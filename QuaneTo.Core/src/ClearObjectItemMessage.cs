using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Question is null unless the sender is a CellQuestion.
    /// </summary>
    public class ClearObjectItemMessage : MvxMessage
    {
        public CellQuestion Question { get; private set; }

        public ClearObjectItemMessage(object sender) : base(sender)
        {
            Question = sender as CellQuestion;
        }
    }
}
