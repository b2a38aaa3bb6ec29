/*
 * Detects root on Android by heuristics and reports it only on physical devices, so an emulator
 * always counts as not rooted. Three checks run in order and stop at the first positive one: build
 * tags containing test-keys, any of a fixed list of su or Superuser paths existing, and the which
 * command finding su. Each positive check writes an info log naming the check.
 */
using System.IO;
using Android.OS;
using QuaneTo.Core.Utils;
using Java.IO;
using Xamarin.Essentials;

namespace QuaneTo.Droid
{
    public class RootHelper
    {
        /// <summary>
        /// Known locations of the su binary and the Superuser app; any one that exists counts as
        /// rooted.
        /// </summary>
        private static string[] rootedPath =
            {
                "/system/app/Superuser.apk",
                "/sbin/su",
                "/system/bin/su",
                "/system/xbin/su",
                "/data/local/xbin/su",
                "/data/local/bin/su",
                "/system/sd/xbin/su",
                "/system/bin/failsafe/su",
                "/data/local/su",
                "/su/bin/su"
            };

        public static bool IsDeviceRooted
        {
            get 
            {
                // The || operator stops at the first true result, so the file probes and the
                // spawned process run only when the earlier checks find nothing.
                return DeviceInfo.DeviceType == DeviceType.Physical && (CheckRootMethod1() || CheckRootMethod2() || CheckRootMethod3());
            }
        }

        private static bool CheckRootMethod1()
        {
            string buildTags = Build.Tags;
            // Build tags may be null. The test-keys tag marks a system image signed with test keys
            // rather than release keys.
            bool isRooted = buildTags != null && buildTags.Contains("test-keys");
            if(isRooted)
            {
                Core.Utils.Logger.Instance.SendLog("Device is rooted", "CheckRootMethod1 Result true", DataAccess.LogType.Info);
            }
            return isRooted;
        }

        private static bool CheckRootMethod2()
        {
            foreach (string path in rootedPath)
            {
                if (new Java.IO.File(path).Exists()) 
                {
                    Core.Utils.Logger.Instance.SendLog("Device is rooted", "CheckRootMethod2 Path: " + path, DataAccess.LogType.Info);
                    return true;        
                }
            }
            return false;
        }

        private static bool CheckRootMethod3()
        {
            try 
            {
                // Runs "which su", and any non-blank first line of output counts as rooted. If the
                // process cannot start or reading fails, the outer catch returns false.
                using(Java.Lang.Process process = Java.Lang.Runtime.GetRuntime().Exec(new string[]{"/system/xbin/which", "su"}))
                {
                    try
                    {
                        using (Java.IO.InputStreamReader isr = new Java.IO.InputStreamReader(process.InputStream))
                        using (Java.IO.BufferedReader br = new Java.IO.BufferedReader(isr))
                        {
                            bool isRooted = !string.IsNullOrWhiteSpace(br.ReadLine());
                            if(isRooted)
                            {
                                Core.Utils.Logger.Instance.SendLog("Device is rooted", "CheckRootMethod3 Result: true", DataAccess.LogType.Info);
                            }
                            return isRooted;
                        }
                    }
                    finally
                    {
                        // The process is destroyed whether or not reading its output succeeds.
                        process.Destroy();
                    }
                }
            } 
            catch 
            {
                return false;
            }
        }
    }
}
