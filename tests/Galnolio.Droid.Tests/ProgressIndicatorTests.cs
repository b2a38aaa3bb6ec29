/*
 * Checks that ProgressIndicator instances share one overlay dialog. Showing from two indicators
 * opens a single dialog that cannot be cancelled and has no title. Hiding from either one closes
 * it, and Back leaves it open. After its screen finishes, a new overlay opens on the new top
 * screen.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Galnolio.MvvmCross.Core.Droid;
using Xunit;

namespace Galnolio.Droid.Tests
{
    [Collection("Mvx")]
    public class ProgressIndicatorTests
    {
        [Fact]
        public void ShowsOneOverlayThatAnyIndicatorHides()
        {
            var app = Setup.Start();
            var first = new ProgressIndicator(app);
            var second = new ProgressIndicator(app);

            first.IsVisible = true;
            second.IsVisible = true;

            var overlay = Assert.Single(AndroidSystem.Dialogs);
            Assert.False(overlay.Cancelable);
            Assert.True(overlay.Window.Features.HasFlag(WindowFeatures.NoTitle));

            second.IsVisible = false;

            Assert.Empty(AndroidSystem.Dialogs);
            // Hiding through the second indicator also makes the first one report not visible, so
            // visibility is shared and not held by each instance.
            Assert.False(first.IsVisible);
        }

        [Fact]
        public void BackDoesNotCloseTheOverlay()
        {
            var app = Setup.Start();
            var indicator = new ProgressIndicator(app);
            indicator.IsVisible = true;

            AndroidSystem.Back();

            Assert.True(AndroidSystem.Dialogs.Single().IsShowing);
            indicator.IsVisible = false;
        }

        [Fact]
        public void ScreenClosedWhileItsOverlayShowsLeavesTheNextOverlayFree()
        {
            Setup.Start();
            var first = Setup.Show<ScreenViewModel>();
            var second = Setup.Show<ScreenViewModel>();
            second.ProgressView.Show();

            // Finishes the second screen while its overlay shows. The next Show must then attach a
            // new dialog to the activity that is now on top.
            AndroidSystem.TopActivity.Finish();
            first.ProgressView.Show();

            Assert.Same(AndroidSystem.TopActivity, Assert.Single(AndroidSystem.Dialogs).Context);
            first.ProgressView.Hide();
        }
    }
}
