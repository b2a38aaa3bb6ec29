/*
 * Shows one contact and calls them. MvvmCross passes the navigation parameters to Init by name,
 * and Init stores them in plain properties that raise no change notifications. CallCommand removes
 * dashes and spaces from the number and gives the result to the phone-call plugin together with
 * the name. Any exception is logged as a warning to two loggers and is not shown to the user.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.PhoneCall;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public class ContactDetailsViewModel : ProjectBaseViewModel
    {
        private IMvxPhoneCallTask phoneCallTask;

        public string Name { get; set; }
        public string Group { get; set; }
        public string Location { get; set; }
        public string PhoneNumber { get; set; }

        MvxCommand callCommand;

        public MvxCommand CallCommand
        {
            get
            {
                if (callCommand == null)
                    callCommand = new MvxCommand(OnCall);
                return callCommand;
            }
        }

        public ContactDetailsViewModel(IMvxPhoneCallTask phoneCallTask) : base(false)
        {
            this.phoneCallTask = phoneCallTask;
        }

        public void Init(string contactName, string contactGroup, string contactLocation, string contactPhoneNumber)
        {
            Name = contactName;
            Group = contactGroup;
            Location = contactLocation;
            PhoneNumber = contactPhoneNumber;
        }

        private void OnCall()
        {
            try
            {
                // Example: "+48 123-456" becomes "+48123456". Other characters, such as brackets,
                // are kept. A null PhoneNumber throws here and is caught below.
                string numberToCall = PhoneNumber.Replace("-", string.Empty);
                numberToCall = numberToCall.Replace(" ", string.Empty);
                phoneCallTask.MakePhoneCall(Name, numberToCall);
            }
            catch (Exception e)
            {
                // Both loggers get the same text, and it uses the unstripped number as the user
                // entered it.
                LoggerInstance.Warning("Trying to call for the number: " + PhoneNumber + ". It's probably wrong phone number format.\n" + e.Message);
                QuaneTo.Core.Utils.Logger.Instance.SendLog("Trying to call for the number: " + PhoneNumber + ". It's probably wrong phone number format.\n" + e.Message, null, LogType.Warning, nameof(OnCall));
            }
        }
    }
}
