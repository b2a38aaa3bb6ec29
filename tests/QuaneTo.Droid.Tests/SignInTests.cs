/*
 * The sign-in tests check what signing in against the in-process Server leaves behind. After
 * sign-in, only MainActivity may be open, the user repository must report a login, and the
 * organisation's first tab, Issues, must be selected and shown. The fingerprint test accepts the
 * offer that follows sign-in. It then checks that the stored fingerprint record carries the
 * session's refresh token and the seed user's name.
 */
using Android.App;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    [Collection("Mvx")]
    public class SignInTests : Device
    {
        readonly Server server = new Server();

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
        }

        [Fact]
        public void SigningInOpensTheMainScreenAlone()
        {
            var main = SignIn();
            // The assertions wait until some fragment is in the container, because the first tab's
            // screen is attached after the activity appears.
            WaitFor(() => main.FragmentManager.FindFragmentById(Resource.Id.main_activity_container) != null);

            // Assert.Single fails if the sign-in activity is still open next to the main one.
            Assert.IsType<MainActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.True(Mvx.Resolve<IUserRepository>().IsLogin());
            // The organisation's first tab is open.
            Assert.Equal(Tabs.Issues, ((MainViewModel)main.ViewModel).SelectedTab);
            Assert.IsType<IssuesFragment>(main.FragmentManager.FindFragmentById(Resource.Id.main_activity_container));
        }

        [Fact]
        public void AcceptedFingerprintOfferRegistersTheSessionForFingerprintLogin()
        {
            var main = SignIn();
            // The answer is queued before pressing Yes, so it is already waiting when the offer's
            // flow asks for it.
            Answers.Enqueue("y");

            Press("Yes");
            WaitFor(() => Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            // The progress overlay is awaited as well, so registration has fully finished before
            // its record is read below.
            WaitFor(() => !((MainViewModel)main.ViewModel).ProgressModel.IsShown);

            var fingerprint = Mvx.Resolve<IFingerprintRepository>().Get();
            Assert.Equal(Mvx.Resolve<IUserRepository>().GetRefreshToken(), fingerprint.RefreshToken);
            // The name comes from the server's seed user.
            Assert.Equal("Alice Example", fingerprint.UserName);
        }
    }
}
