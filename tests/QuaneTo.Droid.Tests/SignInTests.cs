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

        /// <summary>
        /// Signs in on the login screen through the hosted login and waits for the main screen's
        /// first sync, which ends by offering fingerprint login.
        /// </summary>
        void SignIn()
        {
            Answers.Enqueue("alice@example.com");
            Answers.Enqueue("alice-demo");
            var login = (LoginActivity)Launch();

            ((LoginViewModel)login.ViewModel).DomainLoginCommand.Execute();

            WaitFor(() => AndroidSystem.TopDialog?.Describe().Contains("Use your fingerprint to log in") == true);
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
            SignIn();
            Answers.Enqueue("y");

            Press("Yes");
            WaitFor(() => Mvx.Resolve<IFingerprintRepository>().IsRegistered());

            var fingerprint = Mvx.Resolve<IFingerprintRepository>().Get();
            Assert.Equal(Mvx.Resolve<IUserRepository>().GetRefreshToken(), fingerprint.RefreshToken);
            Assert.Equal("Alice Example", fingerprint.UserName);
        }
    }
}
