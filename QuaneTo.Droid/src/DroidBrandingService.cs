/*
 * Switches the launcher splash component alias on or off, depending on whether the organisation
 * name contains a fixed literal. The pre and post callbacks bracket the change. Any failure is
 * logged and not rethrown. In that case the post callback is skipped.
 */
using System;
using Android.Content;
using Android.Content.Res;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public class DroidBrandingService: IBrandingService
    {
        public void SetBranding(string organisation, Action beforeBrandingStart, Action afterBrandingFinish)
        {
            try {
                beforeBrandingStart?.Invoke();

                // The PackageManager is reached through the activity currently on top, resolved
                // from MvvmCross. That activity must exist when this runs.
                var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                ComponentName name = new ComponentName(activity, "com.galnolio.quaneto.FennorixSplashScreenAlias");
                
                // The comparison ignores case because the name is lowered first. It is a substring
                // check, so any organisation name containing the literal matches. A null
                // organisation throws here, and the exception is caught below.
                if (organisation.ToLower().Contains("fennorix"))
                {
                    // DontKillApp keeps the running process alive while the component state
                    // changes.
                    activity.PackageManager.SetComponentEnabledSetting(
                        name,
                        Android.Content.PM.ComponentEnabledState.Enabled,
                        Android.Content.PM.ComponentEnableOption.DontKillApp);
                }
                else
                {
                    activity.PackageManager.SetComponentEnabledSetting(
                        name,
                        Android.Content.PM.ComponentEnabledState.Disabled,
                        Android.Content.PM.ComponentEnableOption.DontKillApp);
                }
                
                afterBrandingFinish?.Invoke();

            }  catch (Exception ex) {
                QuaneTo.Core.Utils.Logger.Instance.SendLog(ex, DataAccess.LogType.Error);                
            }
        }
    }
}
