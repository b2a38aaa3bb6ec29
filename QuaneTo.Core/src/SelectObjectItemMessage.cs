/*
 * Exposes the sender as a CellQuestion, or null when it is another type.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class SelectObjectItemMessage : MvxMessage
    {
        public CellQuestion Cell { get; set; }

        public SelectObjectItemMessage(object sender) : base(sender)
        {
            Cell = sender as CellQuestion;
        }
    }
}
