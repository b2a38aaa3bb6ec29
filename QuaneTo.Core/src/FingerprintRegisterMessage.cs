/*
 * Carries a Fingerprint passed separately from the sender, so the sender can be any object.
 */
using QuaneTo.DataAccess;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class FingerprintRegisterMessage : MvxMessage
    {
        public Fingerprint Fingerprint { get; private set; }

        public FingerprintRegisterMessage(object sender, Fingerprint fingerprint) : base(sender)
        {
            Fingerprint = fingerprint;
        }
    }
}
