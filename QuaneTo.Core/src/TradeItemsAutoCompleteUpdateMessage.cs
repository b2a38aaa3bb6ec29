/*
 * Carries only its sender and acts as a plain trigger.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class TradeItemsAutoCompleteUpdateMessage : MvxMessage
    {
        public TradeItemsAutoCompleteUpdateMessage(object sender) : base(sender) { }
    }
}
