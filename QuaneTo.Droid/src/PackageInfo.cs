/*
 * Reports Android as the platform and reads the package name from the application context held in
 * the MvvmCross Android globals.
 */
using System;
using Android.App;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using Java.Util;
using Galnolio.MvvmCross.Logger;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    public class PackageInfo : IPackageInfo
    {
        public PlatformEnum PlatformName => PlatformEnum.Android;

        public string GetPackageName()
        {
            string packageName = null;
            // When resolving the globals or reading the name throws, the error goes to both
            // loggers and null is returned.
            try { packageName = Mvx.Resolve<MvvmCross.Platform.Droid.IMvxAndroidGlobals>().ApplicationContext.PackageName; }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Problem with getting package name: " + ex?.ToString());
                Core.Utils.Logger.Instance.SendLog(ex, LogType.IncorrectLog);
            }

            return packageName;
        }
    }
}
