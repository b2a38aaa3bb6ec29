using System;
using Android.Runtime;
using AndroidX.Fragment.App;
using BetterPickers.ExpirationPickers;

namespace BetterPickers.ExpirationPickers
{
    /// <summary>
    /// Implementation of a BetterPickers Expiration picker <see cref="ExpirationPickerDialogFragment.IExpirationPickerDialogHandler"/>
    /// that uses Delegates (instead of Interfaces) for Xamarin application compatibility and convenience!
    /// </summary>
    public class ExpirationPickerDialogHandler : Java.Lang.Object, ExpirationPickerDialogFragment.IExpirationPickerDialogHandler
    {
        /// <summary>
        /// Receives the reference id set on the builder plus the chosen year and month, in that
        /// order.
        /// </summary>
        public delegate void DialogCompleteDelegate(int reference, int year, int monthOfYear);

        public ExpirationPickerDialogHandler(DialogCompleteDelegate dialogCompleteHandler)
        {
            DialogCompleteHandler = dialogCompleteHandler;
        }

        public DialogCompleteDelegate DialogCompleteHandler { get; set; }

        public void OnDialogExpirationSet(int reference, int year, int monthOfYear)
        {
            // With no handler assigned, a completed dialog is silently ignored instead of
            // throwing.
            if (DialogCompleteHandler != null)
                DialogCompleteHandler(reference, year, monthOfYear);
        }
    }
}
