/*
 * Starts the Android app through Launch and checks the result. The top activity must be a
 * LoginActivity bound to a LoginViewModel, and it must be the only activity. Each listed service
 * interface must resolve from Mvx to a non-null instance. Tests in the Mvx collection run one
 * after another, because xUnit runs the tests of a collection sequentially.
 */
using System;
using System.Linq;
using Android.App;
using Galnolio.DataAccess;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    [Collection("Mvx")]
    public class AppStartTests : Device
    {
        [Fact]
        public void TheLauncherRunsTheSetupAndOpensTheLoginScreenAlone()
        {
            var top = Launch();

            var login = Assert.IsType<LoginActivity>(top);
            Assert.IsType<LoginViewModel>(login.ViewModel);
            Assert.Single(AndroidSystem.Activities);
        }

        [Fact]
        public void EveryServiceTheSetupRegistersIsResolved()
        {
            Launch();

            var services = new[]
            {
                typeof(IDatabase), typeof(IPathHelper), typeof(IMediaComponent), typeof(IScanner), typeof(IFileService),
                typeof(IPushNotification), typeof(ISoundAlertService), typeof(IShortcutBadger), typeof(IFingerprintService),
                typeof(IPurchaseOrderReport), typeof(IBrandingService), typeof(IListPopup), typeof(IAuditScanner),
                typeof(IScreenInformation), typeof(Galnolio.MvvmCross.Core.ITimer), typeof(IStoreFile), typeof(INotificator),
                typeof(Galnolio.MvvmCross.Core.IDeviceInformation), typeof(IPackageInfo), typeof(IAuthComponent), typeof(IBleScannerService)
            };
            // A resolve that throws or returns null counts as a failure. Names are collected for
            // every service, so the assertion message lists all missing registrations instead of
            // stopping at the first.
            var failures = services.Where(service =>
            {
                try
                {
                    return Mvx.Resolve(service) == null;
                }
                catch (Exception)
                {
                    return true;
                }
            }).Select(service => service.Name).ToList();

            Assert.True(failures.Count == 0, string.Join(", ", failures));
        }
    }
}
