/*
 * Each test gets a fresh in-process Server that the app's local Api entries point at, signs in
 * through the Device helpers, and checks the main screen's bottom bar against MainViewModel. One
 * test clicks a tab's radio button and checks the selected tab and the fragment in the container.
 * The other checks which tab buttons are visible.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    /// <summary>The main screen's bottom bar, as its layout builds and binds it.</summary>
    [Collection("Mvx")]
    public class MainScreenTabTests : Device
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test has its own server on a fresh
        /// port.
        /// </summary>
        readonly Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        [Fact]
        public void ChoosingATabsButtonShowsThatTabsScreen()
        {
            var main = SignIn();

            main.FindViewById<RadioButton>(Resource.Id.chat_radioButton).PerformClick();
            // The click's fragment change is waited for rather than expected at once, so the
            // asserts below see the settled screen.
            WaitFor(() => main.FragmentManager.FindFragmentById(Resource.Id.main_activity_container) is ChatFragment);

            Assert.Equal(Tabs.Chat, ((MainViewModel)main.ViewModel).SelectedTab);
            Assert.IsType<ChatFragment>(main.FragmentManager.FindFragmentById(Resource.Id.main_activity_container));
        }

        [Fact]
        public void TheBottomBarShowsTheButtonsOfTheUsersTabsOnly()
        {
            var main = SignIn();
            var enabled = ((MainViewModel)main.ViewModel).EnabledTabs;
            var bar = main.FindViewById<RadioGroup>(Resource.Id.main_bottomBar);

            // Child i of the bar is read as Tabs value i, so the radio buttons must sit in the
            // same order as the enum. For example, if only children 0 and 2 are visible, shown is
            // (Tabs)0, (Tabs)2.
            var shown = Enumerable.Range(0, bar.ChildCount).Where(i => bar.GetChildAt(i).Visibility == ViewStates.Visible).Select(i => (Tabs)i);

            // Enabled tabs after FullPlan are left out of the comparison, and the rest are sorted
            // to match the index order of shown.
            Assert.Equal(enabled.Where(tab => tab <= Tabs.FullPlan).OrderBy(tab => tab), shown);
            // This keeps the test from passing when both sequences are empty.
            Assert.NotEmpty(shown);
        }
    }
}
