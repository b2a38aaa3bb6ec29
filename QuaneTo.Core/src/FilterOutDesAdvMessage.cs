/*
 * Exposes the sender as IDespatchAdvice; a sender of any other type leaves DespatchAdvice null.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class FilterOutDesAdvMessage : MvxMessage
    {
        public IDespatchAdvice DespatchAdvice { get; private set; }

        public FilterOutDesAdvMessage(object sender) : base(sender)
        {
            DespatchAdvice = sender as IDespatchAdvice;
        }
    }
}
