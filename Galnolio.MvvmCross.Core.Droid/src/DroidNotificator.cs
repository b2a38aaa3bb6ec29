/*
 * Shows user notifications on Android for INotificator: toasts, alert dialogs with optional cancel
 * and accept buttons, and dialogs holding a text field. Every call resolves the current top
 * activity from MvvmCross, builds the dialog against it and posts Show to that activity's UI
 * thread. The public ShowAlert and ShowTextAlert overloads only forward named arguments to two
 * private builders, ShowDialog and ShowTextDialog, which add a title, a message and each button
 * only when its text is non-empty. One ShowAlert overload builds its own dialog from a dictionary
 * of extra buttons and optional positive and negative pairs.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
using Android.Widget;
using MvvmCross.Platform.Droid.Platform;
using Android.Graphics;
using Android.App;
using MvvmCross.Platform;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class DroidNotificator : INotificator
    {
        /// <summary>
        /// Resolved from the MvvmCross container on every access, so each read returns whichever
        /// activity is on top at that moment.
        /// </summary>
        protected Activity TopActivity
        {
            get
            {
                return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            }
        }

        public virtual void ShowAlert(string message)
        {
            // The toast is made and shown inside the posted action, so callers on any thread get
            // it created on the UI thread.
            TopActivity.RunOnUiThread(() =>
            {
                Toast.MakeText(TopActivity, message, ToastLength.Long).Show();
            });
        }

        public void ShowAlert(string title, string message)
        {
            ShowDialog(title: title, message: message);
        }

        public void ShowAlert(string title, string message, string btnCancel, Action cancelAction)
        {
            ShowDialog(title: title, message: message, btnCancel: btnCancel, cancelAction: cancelAction);
        }

        public void ShowAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction)
        {
            ShowDialog(title: title, message: message, btnCancel: btnCancel, btnAccept: btnAccept, cancelAction: cancelAction, acceptAction: acceptAction);
        }

        public void ShowAlert(string message, string btnCancel, Action cancelAction)
        {
            ShowDialog(message: message, btnCancel: btnCancel, cancelAction: cancelAction);
        }

        public void ShowAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction)
        {
            ShowDialog(message: message, btnCancel: btnCancel, btnAccept: btnAccept, cancelAction: cancelAction, acceptAction: acceptAction);
        }

        public void ShowTextAlert(string message, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(message: message, textChanged: textChanged, textHint: textHint);
        }

        public void ShowTextAlert(string title, string message, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(title: title, message: message, textChanged: textChanged, textHint: textHint);
        }

        public void ShowTextAlert(string title, string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(title: title, message: message, btnCancel: btnCancel, cancelAction: cancelAction, textChanged: textChanged, textHint: textHint);
        }

        public void ShowTextAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(title: title, message: message, btnCancel: btnCancel, btnAccept: btnAccept, cancelAction: cancelAction, acceptAction: acceptAction, textChanged: textChanged, textHint: textHint);
        }

        public void ShowTextAlert(string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(message: message, btnCancel: btnCancel, cancelAction: cancelAction, textChanged: textChanged, textHint: textHint);
        }

        public void ShowTextAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null)
        {
            ShowTextDialog(message: message, btnCancel: btnCancel, btnAccept: btnAccept, cancelAction: cancelAction, acceptAction: acceptAction, textChanged: textChanged, textHint: textHint);
        }

        /// <summary>
        /// Unlike ShowDialog, this keeps the builder's default cancelable setting and uses plain
        /// SetMessage, so the message gets no link detection or custom styling.
        /// </summary>
        public virtual void ShowAlert(string title, string message, Dictionary<string, Action> buttons, Tuple<string, Action> positive = null, Tuple<string, Action> negative = null)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(TopActivity);

            if (!string.IsNullOrEmpty(title))
            {
                alert.SetTitle(title);
            }

            if (!string.IsNullOrEmpty(message))
            {
                alert.SetMessage(message);
            }

            // positive and negative are optional pairs of button label and action; a null pair
            // adds no button.
            if (negative != null)
            {
                alert.SetNegativeButton(negative.Item1, (sender, e) =>
                {
                    // The action and Dispose run only when Item2 is set; the standard AlertDialog
                    // button still closes the dialog on any tap.
                    if (negative.Item2 != null)
                    {
                         negative.Item2();
                         alert?.Dispose();
                    }
                });
            }

            if (positive != null)
            {
                alert.SetPositiveButton(positive.Item1, (sender, e) =>
                {
                    if (positive.Item2 != null)
                    {
                        positive.Item2();
                        alert?.Dispose();
                    }
                });
            }

            foreach (var button in buttons)
            {
                alert.SetNeutralButton(button.Key, (sender, e) =>
                {
                    if (button.Value != null)
                    {
                        button.Value();
                        alert?.Dispose();
                    }
                });
            }

            // Building happens on the caller's thread; only Show is posted to the UI thread.
            TopActivity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

        private void ShowDialog(string title = null, string message = null, string btnCancel = null, string btnAccept = null, Action cancelAction = null, Action acceptAction = null)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(TopActivity);
            // Non-cancelable when it has a button, so back or an outside tap cannot close it;
            // only a button can. With neither button label, back or an outside tap closes it.
            alert.SetCancelable(string.IsNullOrEmpty(btnCancel) && string.IsNullOrEmpty(btnAccept));

            if (!string.IsNullOrEmpty(title))
            {
                alert.SetTitle(title);
            }

            // The message goes into a custom TextView rather than SetMessage so that web URLs and
            // email addresses become tappable links.
            if (!string.IsNullOrEmpty(message))
            {
                var textView = new TextView(TopActivity);
                textView.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
                textView.SetTextColor(Color.Black);
                var paddingDp = 25;
                var densityDpi = TopActivity.Resources.DisplayMetrics.Density;
                // Converts 25 dp to pixels: at density 2.0 this gives 50 px, applied to the left,
                // top and right with no bottom padding.
                var padding = (int) (paddingDp * densityDpi);
                textView.SetPadding(padding, padding, padding, 0);

                SpannableString s = new SpannableString(message);
                // Linkify only marks the matches as spans; the LinkMovementMethod set below is
                // what makes taps on them open the link.
                Android.Text.Util.Linkify.AddLinks(s, Android.Text.Util.MatchOptions.WebUrls | Android.Text.Util.MatchOptions.EmailAddresses);

                textView.SetText(s, TextView.BufferType.Spannable);
                textView.MovementMethod = new LinkMovementMethod();
                alert.SetView(textView);
            }

            if (!string.IsNullOrEmpty(btnCancel))
            {
                // The cancel label and action go on the negative button.
                alert.SetNegativeButton(btnCancel, (sender, e) =>
                {
                    // With a null cancelAction the tap runs nothing extra and the builder is not
                    // disposed; the dialog still closes through the standard button.
                    if (cancelAction != null)
                    {
                        cancelAction();
                        alert?.Dispose();
                    }
                });
            }

            if (!string.IsNullOrEmpty(btnAccept))
            {
                // The accept label and action go on the positive button.
                alert.SetPositiveButton(btnAccept, (sender, e) =>
                {
                    if (acceptAction != null)
                    {
                        acceptAction();
                        alert?.Dispose();
                    }
                });
            }

            TopActivity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

        private void ShowTextDialog(string title = null, string message = null, string btnCancel = null, string btnAccept = null, Action cancelAction = null, Action acceptAction = null, Action<string> textChanged = null, string textHint = null)
        {
            // The AlertDialog is created up front instead of keeping the builder, so the button
            // handlers can call Dismiss on the same instance they were added to.
            var alert = new AlertDialog.Builder(TopActivity).Create();
            var edittext = new EditText(TopActivity);
            var paddingDp = 20;
            var densityDpi = TopActivity.Resources.DisplayMetrics.Density;
            // 20 dp of horizontal padding: at density 3.0 this is 60 px on the left and right,
            // none at the top or bottom.
            var padding = (int)(paddingDp * densityDpi);
            var frame = new FrameLayout(TopActivity);
            frame.SetPadding(padding, 0, padding, 0);
            // Wrapping the EditText in a FrameLayout puts the padding around the field rather than
            // inside it.
            frame.AddView(edittext);

            if (!string.IsNullOrEmpty(textHint))
            {
                edittext.Hint = textHint;
            }

           // Fires on every edit and passes the field's full current text, so textChanged is
           // called once per keystroke.
           edittext.TextChanged += (sender, e) =>
            {
                textChanged?.Invoke(e.Text.ToString());
            };

            alert.SetView(frame);

            if (!string.IsNullOrEmpty(title))
            {
                alert.SetTitle(title);
            }

            if (!string.IsNullOrEmpty(message))
            {
                alert.SetMessage(message);
            }

            // The cancel label uses the dialog's first button slot and the accept label below uses
            // the second.
            if (!string.IsNullOrEmpty(btnCancel))
            {
                alert.SetButton(btnCancel, (sender, e) =>
                {
                    if (cancelAction != null)
                    {
                        cancelAction();
                        alert.Dismiss();
                        alert?.Dispose();
                    }
                });
            }

            if (!string.IsNullOrEmpty(btnAccept))
            {
                alert.SetButton2(btnAccept, (sender, e) =>
                {
                    if (acceptAction != null)
                    {
                        acceptAction();
                        // After acceptAction runs, textChanged receives the field's final text
                        // once more, so a listener sees the submitted value even if it ignored the
                        // keystroke updates.
                        textChanged?.Invoke(edittext.Text);
                        alert.Dismiss();
                        alert?.Dispose();
                    }
                });
            }

            TopActivity.RunOnUiThread(() =>
            {
                 alert.Show();
            });
        }
    }
}
