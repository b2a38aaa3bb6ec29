/*
 * Checks that a fragment added to and removed from the top activity's fragment manager passes
 * creation and the top-of-screen state to its view model.
 */
using Android.App;
using Galnolio.MvvmCross.Core.Droid;
using Xunit;

namespace Galnolio.Droid.Tests
{
    public class ScreenFragment : BaseFragment<ScreenViewModel>
    {
    }

    [Collection("Mvx")]
    public class BaseFragmentTests
    {
        [Fact]
        public void PassesItsLifecycleToTheViewModel()
        {
            Setup.Start();
            Setup.Show<ScreenViewModel>();
            var activity = AndroidSystem.TopActivity;
            var viewModel = new ScreenViewModel();
            var fragment = new ScreenFragment { ViewModel = viewModel };

            // The fragment gets its view model before the commit, and the asserts below expect
            // OnCreate to have run by the time Commit returns.
            activity.FragmentManager.BeginTransaction().Add(0, fragment).Commit();

            Assert.Equal(1, viewModel.Created);
            Assert.True(viewModel.IsTopViewModel);

            activity.FragmentManager.BeginTransaction().Remove(fragment).Commit();

            Assert.False(viewModel.IsTopViewModel);
        }
    }
}
