/*
 * Backs a toggle that turns fingerprint login on or off. Switching it on asks the fingerprint
 * service to register. On success it publishes a register message carrying the fingerprint.
 * Switching it off publishes a remove message. Its services are resolved from the Mvx container in
 * the constructor.
 */
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class CellEnableFingerprint : BaseMvxNotifyPropertyChanged
    {
        private IFingerprintService fingerprintService;
        private bool isSelected;
        private IMvxMessenger messenger;

        public ITranslatePlugin Translator { get; private set; }
        public string Text { get; private set; }

        public bool IsSelected
        {
            get { return this.isSelected; }
            // The side effects run on every assignment, including one that repeats the current
            // value, since only the notification is skipped by SetProperty.
            set
            {
                SetProperty(ref this.isSelected, value);

                if (isSelected)
                {
                    fingerprintService.Register((fingerprint, error) =>
                    {
                        if (error != null)
                        {
                            // A registration error turns the toggle back off; this re-enters the
                            // setter and so also publishes FingerprintRemoveMessage.
                            IsSelected = false;
                            return;
                        }

                        this.messenger.Publish(new FingerprintRegisterMessage(this, fingerprint));
                    });
                }
                else
                {
                    this.messenger.Publish(new FingerprintRemoveMessage(this));
                }
            }
        }

        public CellEnableFingerprint(bool isSelected, string text)
        {
            // Sets the field directly so the initial state triggers neither registration nor a
            // remove message.
            this.isSelected = isSelected;
            Text = text;
            Translator = Mvx.Resolve<ITranslatePlugin>();
            this.fingerprintService = Mvx.Resolve<IFingerprintService>();
            messenger = Mvx.Resolve<IMvxMessenger>();
        }
    }
}
