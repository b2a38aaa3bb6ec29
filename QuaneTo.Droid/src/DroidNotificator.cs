/*
 * Implements the app's INotificator on Android: toasts, message dialogs with optional cancel and
 * accept buttons, and dialogs with a text field. Message dialogs are built on an
 * AlertDialog.Builder wrapped in an AlertDialogModel and go through PresentPopup. PresentPopup
 * keeps a list of open dialogs and drops a new one whose title and message match one already open;
 * button handlers and cancel remove it again. Text dialogs are built and shown directly and are
 * not tracked. Each dialog uses the activity MvvmCross reports as topmost and is shown on its UI
 * thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using QuaneTo.Core;
using ID = Android.Text.InputTypes;
using MvvmCross.Droid.FullFragging.Fragments;
using System.Collections.Generic;
using Android.Util;
using Android.Views;
using Android.Text.Method;
using Android.Text.Util;
using System.Linq;
using Android.Text;

namespace QuaneTo.Droid
{
    public class DroidNotificator : INotificator
    {
        /// <summary>
        /// Dialogs currently shown through PresentPopup. Entries are added there and removed by
        /// ClosePopup, with title plus message as the duplicate key.
        /// </summary>
        List<AlertDialogModel> alertStack = new List<AlertDialogModel>();

        /// <summary>
        /// Resolved on each read, so each dialog and toast attaches to whatever activity is on top
        /// at that moment.
        /// </summary>
        protected Activity TopActivity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        /// <summary>
        /// Example: while a dialog titled Error with message Timeout is listed, another with the
        /// same pair returns here and is never shown, even if its buttons differ.
        /// </summary>
        void PresentPopup(AlertDialogModel alertModel)
        {
            if (alertStack != null && alertStack.Any(x => x.Title == alertModel.Title && x.Message == alertModel.Message))
                return;

            alertStack.Add(alertModel);
            // The entry is registered before the UI thread shows the dialog. Cancelling by back or
            // by tapping outside fires CancelEvent, which removes the entry so the same text can
            // be shown again.
            TopActivity.RunOnUiThread(() =>
            {
                var dialog = alertModel.Alert.Show();
                dialog.CancelEvent += (sender, e) => ClosePopup(alertModel);
            });
        }


        void ClosePopup(AlertDialogModel alertModel)
        {
            // The match check is by title and message, but Remove drops this exact instance, since
            // AlertDialogModel does not override equality. A different instance with the same text
            // stays listed.
            if (alertStack != null && alertStack.Any(x => x.Title == alertModel.Title && x.Message == alertModel.Message))
                alertStack.Remove(alertModel);
        }


        /// <summary>
        /// A centred long toast that bypasses the dialog list, so repeated identical messages are
        /// not suppressed.
        /// </summary>
        public virtual void ShowAlert(string message)
        {
            TopActivity.RunOnUiThread(() =>
            {
                Toast toast = Toast.MakeText(TopActivity, message, ToastLength.Long);
                toast.SetGravity(GravityFlags.Center, 0, 0);
                toast.Show();
            });
        }

        /// <summary>
        /// Button Cancel and Title optionals parameters.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public void ShowAlert(string title, string message)
        {
            // With no button texts, the dialog has no buttons and is cancelable, so back or
            // tapping outside closes it and takes it off the list.
            ShowDialog(title, message);
        }

        /// <summary>
        /// Button Cancel optionals parameters.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="btnCancel"></param>
        /// <param name="cancelAction"></param>
        public void ShowAlert(string title, string message, string btnCancel, Action cancelAction)
        {
            // Only the cancel button is shown, since a null accept text adds no positive button.
            ShowDialog(title, message, btnCancel, null, cancelAction, null);
        }

        public void ShowAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction)
        {
            ShowDialog(title, message, btnCancel, btnAccept, cancelAction, acceptAction);
        }
        /// <summary>
        /// Title optional
        /// </summary>
        /// <param name="message"></param>
        /// <param name="btnCancel"></param>
        /// <param name="cancelAction"></param>
        public void ShowAlert(string message, string btnCancel, Action cancelAction)
        {
            ShowDialog(null, message, btnCancel, null, cancelAction, null);
        }

        public void ShowAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction)
        {
            ShowDialog(null, message, btnCancel, btnAccept, cancelAction, acceptAction);
        }

        /// <summary>
        /// Button Cancel and Title optionals parameters.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="textChanged"></param>
        /// <param name="textHint"></param>
        /// <param name="text"></param>
        /// <param name="keyboardType"></param>
        public void ShowTextAlert(string message, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            // With no button texts, the dialog has no buttons, and textChanged is the only way the
            // entered text reaches the caller.
            ShowTextDialog(null, message, null, null, null, null, textChanged, textHint, text, keyboardType);
        }

        public void ShowTextAlert(string title, string message, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            ShowTextDialog(title, message, null, null, null, null, textChanged, textHint, text, keyboardType);
        }

        /// <summary>
        /// Button Cancel optionals parameters.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="btnCancel"></param>
        /// <param name="cancelAction"></param>
        /// <param name="textChanged"></param>
        /// <param name="textHint"></param>
        /// <param name="text"></param>
        /// <param name="keyboardType"></param>
        public void ShowTextAlert(string title, string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            ShowTextDialog(title, message, btnCancel, null, cancelAction, null, textChanged, textHint, text, keyboardType);
        }

        public void ShowTextAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            ShowTextDialog(title, message, btnCancel, btnAccept, cancelAction, acceptAction, textChanged, textHint, text, keyboardType);
        }

        /// <summary>
        /// Title optional
        /// </summary>
        /// <param name="message"></param>
        /// <param name="btnCancel"></param>
        /// <param name="cancelAction"></param>
        /// <param name="textChanged"></param>
        /// <param name="textHint"></param>
        /// <param name="text"></param>
        /// <param name="keyboardType"></param>
        public void ShowTextAlert(string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            ShowTextDialog(null, message, btnCancel, null, cancelAction, null, textChanged, textHint, text, keyboardType);
        }

        public void ShowTextAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            ShowTextDialog(null, message, btnCancel, btnAccept, cancelAction, acceptAction, textChanged, textHint, text, keyboardType);
        }

        /// <summary>
        /// The negative, the positive and each entry of buttons become dialog buttons. Each handler
        /// first removes the dialog from the list, then runs its action and disposes the builder
        /// only when an action is given.
        /// </summary>
        public virtual void ShowAlert(string title, string message, Dictionary<string, Action> buttons, Tuple<string, Action> positive = null, Tuple<string, Action> negative = null)
        {
            var alert = new Android.App.AlertDialog.Builder(TopActivity);
            AlertDialogModel alertModel = new AlertDialogModel(alert, title, message);

            if (!string.IsNullOrEmpty(title))
                alert.SetTitle(title);

            if (!string.IsNullOrEmpty(message))
                alert.SetMessage(message);

            if (negative != null) alert.SetNegativeButton(negative.Item1, (object sender, DialogClickEventArgs e) =>
            {
                ClosePopup(alertModel);
                if (negative.Item2 != null)
                {
                    negative.Item2();
                    alert.Dispose();
                }
            });

            if (positive != null) alert.SetPositiveButton(positive.Item1, (object sender, DialogClickEventArgs e) =>
            {
                ClosePopup(alertModel);
                if (positive.Item2 != null)
                {
                    positive.Item2();
                    alert.Dispose();
                }
            });

            foreach (var button in buttons)
                alert.SetNeutralButton(button.Key, (object sender, DialogClickEventArgs e) =>
                {
                    ClosePopup(alertModel);
                    if (button.Value != null)
                    {
                        button.Value();
                        alert.Dispose();
                    }
                });

            // Nothing is shown here directly; PresentPopup may drop the dialog as a duplicate.
            PresentPopup(alertModel);
        }

        /// <summary>
        /// Cancelable only when it has no button text, so it can always be closed; ClosePopup runs
        /// on every button and on cancel.
        /// </summary>
        void ShowDialog(string title = null, string message = null, string btnCancel = null, string btnAccept = null, Action cancelAction = null, Action acceptAction = null)
        {
            // The builder is kept in alertModel, and PresentPopup calls Show on it later, so
            // nothing appears if the duplicate check rejects it.
            var alert = new Android.App.AlertDialog.Builder(TopActivity);
            AlertDialogModel alertModel = new AlertDialogModel(alert, title, message);

            alert.SetCancelable(string.IsNullOrEmpty(btnCancel) && string.IsNullOrEmpty(btnAccept));
            if (!string.IsNullOrEmpty(title))
                alert.SetTitle(title);

            // The message goes into a custom TextView instead of SetMessage. Linkify and
            // LinkMovementMethod then make URLs and email addresses in it tappable.
            if (!string.IsNullOrEmpty(message))
            {
                TextView textView = new TextView(TopActivity);
                textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
                textView.SetTextColor(Color.Black);

                // Converts 25 dp to pixels with the screen density. At density 2.0 the padding is
                // 50 px on the left, top and right, with none at the bottom.
                const int DP = 25;
                var scale = TopActivity.Resources.DisplayMetrics.Density;
                var padding_in_px = (int)(DP * scale);
                textView.SetPadding(padding_in_px, padding_in_px, padding_in_px, 0);

                SpannableString str = new SpannableString(message);
                Linkify.AddLinks(str, MatchOptions.WebUrls | MatchOptions.EmailAddresses);
                textView.SetText(str, TextView.BufferType.Spannable);
                textView.MovementMethod = new LinkMovementMethod();

                alert.SetView(textView);
            }

            // A null cancelAction still closes the dialog and takes it off the list; only the
            // action call and the builder disposal are skipped.
            if (!string.IsNullOrEmpty(btnCancel))
                alert.SetNegativeButton(btnCancel, (object sender, DialogClickEventArgs e) =>
                {
                    ClosePopup(alertModel);
                    if (cancelAction != null)
                    {
                        cancelAction();
                        alert.Dispose();
                    }
                });

            if (!string.IsNullOrEmpty(btnAccept))
                alert.SetPositiveButton(btnAccept, (object sender, DialogClickEventArgs e) =>
                {
                    ClosePopup(alertModel);
                    if (acceptAction != null)
                    {
                        acceptAction();
                        alert.Dispose();
                    }
                });

            PresentPopup(alertModel);
        }

        /// <summary>
        /// Builds an AlertDialog directly rather than through PresentPopup, so identical text
        /// dialogs are not suppressed and alertStack is never touched. It also stays cancelable by
        /// default, since SetCancelable is not called.
        /// </summary>
        void ShowTextDialog(string title = null, string message = null, string btnCancel = null, string btnAccept = null, Action cancelAction = null, Action acceptAction = null, Action<string> textChanged = null, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default)
        {
            AlertDialog alert;
            EditText editText = new EditText(TopActivity);

            // The EditText sits in a FrameLayout padded horizontally by 20 dp; at density 3.0 that
            // is 60 px on each side.
            const int margin = 20;
            var scale = TopActivity.Resources.DisplayMetrics.Density;
            var paddingInPx = (int)(margin * scale);

            FrameLayout frame = new FrameLayout(TopActivity);
            frame.SetPadding(paddingInPx, 0, paddingInPx, 0);
            frame.AddView(editText);

            alert = new AlertDialog.Builder(TopActivity).Create();

            if (!string.IsNullOrEmpty(textHint))
                editText.Hint = textHint;
            if (!string.IsNullOrEmpty(text))
                editText.Text = text;
            // Numbers and Decimal set the input type; Default leaves the EditText's own.
            if (keyboardType == KeyboardType.Numbers)
                editText.InputType = ID.ClassNumber;
            else if (keyboardType == KeyboardType.Decimal)
            {
                editText.InputType = ID.NumberFlagDecimal;
            }

            // Every edit passes the full current text to textChanged; with no callback, nothing
            // happens.
            editText.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                textChanged?.Invoke(e.Text.ToString());

            alert.SetView(frame);
            if (!string.IsNullOrEmpty(title))
                alert.SetTitle(title);
            if (!string.IsNullOrEmpty(message))
                alert.SetMessage(message);
            // The cancel and accept handlers call Dismiss and Dispose only when their action is
            // given.
            if (!string.IsNullOrEmpty(btnCancel))
                alert.SetButton(btnCancel, (object sender, DialogClickEventArgs e) =>
                {
                    if (cancelAction != null)
                    {
                        cancelAction();
                        alert.Dismiss();
                        alert.Dispose();
                    }
                });
            if (!string.IsNullOrEmpty(btnAccept))
                alert.SetButton2(btnAccept, (object sender, DialogClickEventArgs e) =>
                {
                    if (acceptAction != null)
                    {
                        acceptAction();
                        // On accept, the action runs first, and textChanged then gets the final
                        // text once more.
                        if (textChanged != null)
                            textChanged(editText.Text);
                        alert.Dismiss();
                        alert.Dispose();
                    }

                });

            // Only showing is posted to the UI thread; the dialog and its views are created on the
            // calling thread.
            TopActivity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }
    }

    /// <summary>
    /// Pairs a dialog builder with the title and message used to detect duplicates in
    /// DroidNotificator's open-dialog list.
    /// </summary>
    public class AlertDialogModel
    {
        public AlertDialog.Builder Alert { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }


        public AlertDialogModel(AlertDialog.Builder alertController, string title, string message)
        {
            Alert = alertController;
            Title = title;
            Message = message;
        }
    }
}
