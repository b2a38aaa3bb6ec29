/*
 * Drives DroidNotificator on a fresh app with one screen and checks the alerts and toasts it
 * shows: which buttons appear, which action a press runs, what Back does, and when the dialog
 * closes. Press clicks a button of the top alert by its text, and Find searches a view tree for
 * the first view of a type.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.Core.Droid;
using Xunit;

namespace Galnolio.Droid.Tests
{
    [Collection("Mvx")]
    public class DroidNotificatorTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own app, screen and
        /// notificator.
        /// </summary>
        readonly INotificator notificator;

        public DroidNotificatorTests()
        {
            Setup.Start();
            Setup.Show<ScreenViewModel>();
            notificator = new DroidNotificator();
        }

        static AlertDialog TopAlert => (AlertDialog)AndroidSystem.TopDialog;

        /// <summary>
        /// Tries the positive, negative and neutral slots in that order and clicks the first button
        /// whose text matches. An empty slot gives null and is skipped. The test fails when no
        /// button carries the text.
        /// </summary>
        static void Press(string text)
        {
            foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
            {
                var button = TopAlert.GetButton((int)which);
                if (button != null && button.Text == text)
                {
                    button.PerformClick();
                    return;
                }
            }
            Assert.Fail("no button " + text);
        }

        /// <summary>
        /// Depth first: the view itself, then each child in order, so the first match in tree order
        /// wins. A view that is not a group and does not match gives null.
        /// </summary>
        static T Find<T>(View view) where T : View
        {
            if (view is T found)
            {
                return found;
            }
            var group = view as ViewGroup;
            for (int i = 0; group != null && i < group.ChildCount; i++)
            {
                var child = Find<T>(group.GetChildAt(i));
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        [Fact]
        public void AlertRunsTheActionOfThePressedButtonAndCloses()
        {
            var accepted = 0;
            var cancelled = 0;
            notificator.ShowAlert("Sync", "Upload now?", "Later", "Upload", () => cancelled++, () => accepted++);

            Assert.Equal("Upload now?", Find<TextView>(TopAlert.Window.DecorView).Text);
            // Back comes first. The alert has buttons and must stay open, or the press below could
            // not find Upload.
            AndroidSystem.Back();
            Press("Upload");

            Assert.Equal(1, accepted);
            Assert.Equal(0, cancelled);
            Assert.Empty(AndroidSystem.Dialogs);
        }

        [Fact]
        public void TextAlertReportsTheTypedTextAndAgainOnAccept()
        {
            var seen = new List<string>();
            notificator.ShowTextAlert("Comment", "Why?", "Cancel", "Save", () => { }, () => seen.Add("saved"), text => seen.Add(text), "reason");

            var edit = Find<EditText>(TopAlert.Window.DecorView);
            Assert.Equal("reason", edit.Hint);
            edit.Text = "broken seal";
            Press("Save");

            // The typed text is reported before the accept action and once more after it, which
            // gives three entries.
            Assert.Equal(new[] { "broken seal", "saved", "broken seal" }, seen);
            Assert.Empty(AndroidSystem.Dialogs);
        }

        [Fact]
        public void AlertWithoutButtonsClosesOnBack()
        {
            notificator.ShowAlert("Sync", "Upload done");

            Assert.NotNull(AndroidSystem.TopDialog);
            AndroidSystem.Back();
            Assert.Empty(AndroidSystem.Dialogs);
        }

        [Fact]
        public void MessageAloneIsAToast()
        {
            notificator.ShowAlert("Saved");

            Assert.Equal(new[] { "Saved" }, AndroidSystem.Toasts);
            Assert.Empty(AndroidSystem.Dialogs);
        }

        [Fact]
        public void OnlyTheLastExtraButtonIsShown()
        {
            var pressed = new List<string>();
            notificator.ShowAlert("Pick", null,
                new Dictionary<string, System.Action> { { "First", () => pressed.Add("First") }, { "Second", () => pressed.Add("Second") } },
                System.Tuple.Create<string, System.Action>("Yes", () => pressed.Add("Yes")));

            // With two extra buttons and no cancel button, the negative slot stays empty and the
            // neutral slot holds the later one, Second.
            Assert.Null(TopAlert.GetButton((int)DialogButtonType.Negative));
            Assert.Equal("Second", TopAlert.GetButton((int)DialogButtonType.Neutral).Text);
            Press("Second");

            Assert.Equal(new[] { "Second" }, pressed);
        }
    }
}
