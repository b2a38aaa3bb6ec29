/*
 * Drives BaseActivity through Setup: showing a view model puts a ScreenActivity on top that holds
 * it, and the tests check that its lifecycle and progress overlay reach the view model.
 */
using Android.App;
using Xunit;

namespace Galnolio.Droid.Tests
{
    [Collection("Mvx")]
    public class BaseActivityTests
    {
        [Fact]
        public void PassesItsLifecycleToTheViewModel()
        {
            Setup.Start();

            var viewModel = Setup.Show<ScreenViewModel>();
            var activity = (ScreenActivity)AndroidSystem.TopActivity;

            Assert.Same(viewModel, activity.Current);
            Assert.Equal(1, viewModel.Created);
            Assert.True(viewModel.IsTopViewModel);

            // A second screen covers the first, so the first view model must lose its top flag.
            Setup.Show<ScreenViewModel>();

            Assert.False(viewModel.IsTopViewModel);
        }

        [Fact]
        public void ProgressOfTheViewModelShowsAndHidesTheOverlay()
        {
            Setup.Start();
            var viewModel = Setup.Show<ScreenViewModel>();

            viewModel.ProgressView.Show();
            Assert.Single(AndroidSystem.Dialogs);

            viewModel.ProgressView.Hide();
            Assert.Empty(AndroidSystem.Dialogs);
        }
    }
}
