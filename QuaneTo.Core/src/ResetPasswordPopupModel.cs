/*
 * Drives a reset-password popup. It holds the entered email and the error state, validates the
 * address and, when it is valid, calls the callback passed to the constructor. Closing and
 * cancelling both just hide the popup through IsShown, while sending hides it only after the
 * callback finishes without throwing. Texts come from the translate plugin, which is resolved on
 * first use. ClearData resets the fields so the same instance can be reused.
 */
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public class ResetPasswordPopupModel : BasePopupViewModel
    {
        private Func<string, Task> resetPassword;

        private ITranslatePlugin translate;

        private string errorMessage;

        private string email;

        private bool emailInvalid;

        private MvxCommand closeCommand;

        private MvxCommand cancelCommand;

        private MvxCommand sendCommand;

        /// <summary>
        /// Resolved from the MvvmCross container on first access and cached after that.
        /// </summary>
        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                {
                    translate = Mvx.Resolve<ITranslatePlugin>();
                }
                return translate;
            }
        }

        public string Title => Translate.GetText("ResetPasswordTitle");

        public string ErrorMessage
        {
            get { return errorMessage; }

            set { SetProperty(ref errorMessage, value); }
        }

        public string Email
        {
            get { return email; }

            // Editing the address clears the invalid marker, so the field stops showing as wrong
            // while the user types; the error message stays until the next send.
            set
            {
                SetProperty(ref email, value);
                EmailInvalid = false;
            }
        }

        public bool EmailInvalid
        {
            get { return emailInvalid; }

            set { SetProperty(ref emailInvalid, value); }
        }

        public ResetPasswordPopupModel(Func<string, Task> resetPassword)
        {
            this.resetPassword = resetPassword;
        }

        public MvxCommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new MvxCommand(OnClose));
            }
        }

        public MvxCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new MvxCommand(OnClose));
            }
        }

        public MvxCommand SendCommand
        {
            get
            {
                return sendCommand ?? (sendCommand = new MvxCommand(OnSend));
            }
        }

        private void OnClose()
        {
            IsShown = false;
        }

        /// <summary>
        /// Declared async void because it is a command handler. Any exception from the callback is
        /// caught here and shown as the reset error, leaving the popup open for another try.
        /// </summary>
        private async void OnSend()
        {
            if (EmailValid())
            {
                try
                {
                    await resetPassword.Invoke(email);
                    IsShown = false;
                }
                catch (Exception)
                {
                    ErrorMessage = Translate.GetText("ResetPasswordError");
                }
            }
        }

        public void ClearData()
        {
            Email = string.Empty;
            EmailInvalid = false;
            ErrorMessage = string.Empty;
        }

        private bool EmailValid()
        {
            // Clears the previous state first, so each send shows only this attempt's result.
            ErrorMessage = string.Empty;
            EmailInvalid = false;

            if (string.IsNullOrEmpty(email))
            {
                EmailInvalid = true;
                ErrorMessage = Translate.GetText("ResetPasswordError");
                return false;
            }

            // Accepts dot-separated local-part atoms of word and symbol characters, then either
            // host labels ending in a top-level domain of 2 to 6 letters, or a dotted four-group
            // numeric address with an optional port.
            var regex = new Regex("^([\\w\\!\\#$\\%\\&\\'\\*\\+\\-\\/\\=\\?\\^\\`{\\|\\}\\~]+\\.)*[\\w\\!\\#$\\%\\&\\'\\*\\+\\-\\/\\=\\?\\^\\`{\\|\\}\\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\\.)+[a-zA-Z]{2,6})|(\\d{1,3}\\.){3}\\d{1,3}(\\:\\d{1,5})?)$");

            if (!regex.IsMatch(email))
            {
                ErrorMessage = Translate.GetText("InvalidEmail");
                EmailInvalid = true;
                return false;
            }

            return true;
        }
    }
}
