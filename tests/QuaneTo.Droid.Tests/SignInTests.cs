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
            SignIn();

            Assert.IsType<MainActivity>(Assert.Single(AndroidSystem.Activities));
            Assert.True(Mvx.Resolve<IUserRepository>().IsLogin());
        }

        [Fact]
        public void AcceptedFingerprintOfferRegistersTheSessionForFingerprintLogin()
        {
            var main = SignIn();
            Answers.Enqueue("y");

            Press("Yes");
            WaitFor(() => Mvx.Resolve<IFingerprintRepository>().IsRegistered());
            WaitFor(() => !((MainViewModel)main.ViewModel).ProgressModel.IsShown);

            var fingerprint = Mvx.Resolve<IFingerprintRepository>().Get();
            Assert.Equal(Mvx.Resolve<IUserRepository>().GetRefreshToken(), fingerprint.RefreshToken);
            Assert.Equal("Alice Example", fingerprint.UserName);
        }
    }
}
