/*
 * The Android IAuditScanner; its chooser method resolves the current top activity through
 * MvvmCross.
 */
using QuaneTo.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace QuaneTo.Droid
{
    public class DroidAuditScanner : IAuditScanner
    {
        public void ShowScannerTypeChooser(System.Action countByScanAction, System.Action manualCountAction)
        {
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
        }
    }
}
