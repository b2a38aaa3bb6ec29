using MvvmCross.Plugins.Messenger;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    /// <summary>
    /// Asks the main screen to switch to the given tab.
    /// </summary>
    public class ChangeTabMessage : MvxMessage
    {
        public Tabs Tab { get; private set; }

        public ChangeTabMessage(object sender, Tabs tab) : base(sender)
        {
            Tab = tab;
        }
    }
}
