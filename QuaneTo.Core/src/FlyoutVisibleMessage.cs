/*
 * Carries a flyout visibility flag, which any holder can still change after construction.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class FlyoutVisibleMessage : MvxMessage
    {
        public bool Visible { get; set; }

        public FlyoutVisibleMessage(object sender, bool visible) : base(sender)
        {
            Visible = visible;
        }
    }
}
