/*
 * Carries a selected trade item as a string-to-string dictionary, kept by reference alongside the
 * sender.
 */
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class TradeItemSelectedMessage : MvxMessage
    {
        public Dictionary<string, string> TradeItem { get; private set; }

        public TradeItemSelectedMessage(object sender, Dictionary<string, string> tradeItem) : base(sender)
        {
            TradeItem = tradeItem;
        }
    }
}
