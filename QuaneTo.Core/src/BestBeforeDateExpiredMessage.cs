using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    /// <summary>
    /// Published by a category cell when an entered best-before date fails the configured check.
    /// </summary>
    public class BestBeforeDateExpiredMessage : MvxMessage
    {
        public string ErrorMessage { get; private set; }

        public BestBeforeDateExpiredMessage(object sender, string errorMessage) : base(sender)
        {
            ErrorMessage = errorMessage;
        }
    }
}
