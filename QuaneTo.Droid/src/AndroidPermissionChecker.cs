/*
 * Checks and requests Android runtime permissions, either directly through an activity or through
 * Xamarin.Essentials. The single-permission helper checks a permission's status and asks the user
 * only when it isn't already granted. The multi-permission overloads run that helper for each type
 * in turn on the main thread and report true only when every one ends up granted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;

using Xamarin.Essentials;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    public static class AndroidPermissionChecker
    {
        public static bool CheckIfUserGrantPermission(Activity activity, params string[] permissions)
        {
            bool allPermissionGranted = false;

            // Before Android 6.0 (API 23) permissions are granted at install time, so no check is
            // made and the result is true.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (permissions.Any(x => activity.CheckSelfPermission(x) == Android.Content.PM.Permission.Denied))
                {
                    // RequestPermissions returns without waiting for the user's answer, so the
                    // check below reads the status as it stands right after the request is sent.
                    // The answer arrives later through the activity's permission callback with
                    // request code 0.
                    activity.RequestPermissions(permissions, 0);
                }

                if (!permissions.Any(x => activity.CheckSelfPermission(x) == Android.Content.PM.Permission.Denied))
                {
                    allPermissionGranted = true;
                }
            }
            else
            {
                allPermissionGranted = true;
            }

            return allPermissionGranted;
        }

        public static async Task<bool> CheckIfDeviceHasPermission<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            bool result = false;
            // A granted status returns true at once, with no prompt to the user.
            var checkStatus = await Permissions.CheckStatusAsync<TPermission>();

            if (checkStatus == PermissionStatus.Granted)
            {
                result = true;
            }
            else
            {
                var requestStatus = await Permissions.RequestAsync<TPermission>();
                if (requestStatus == PermissionStatus.Granted)
                {
                    result = true;
                }
            }

            return result;
        }

        public static async Task<bool> CheckIfDeviceHasPermissions<TPermission1, TPermission2>() where TPermission1 : Permissions.BasePermission, new() where TPermission2 : Permissions.BasePermission, new()
        {
            bool hasPermission1 = false;
            bool hasPermission2 = false;
            // Xamarin.Essentials permission requests have to run on the main thread, hence the
            // marshal. Each request awaits the user's answer before the next one starts.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                hasPermission1 = await CheckIfDeviceHasPermission<TPermission1>();
                // The second permission is still requested when the first was denied, so the user
                // can see every prompt.
                hasPermission2 = await CheckIfDeviceHasPermission<TPermission2>();
            });

            return hasPermission1 && hasPermission2;
        }

        public static async Task<bool> CheckIfDeviceHasPermissions<TPermission1, TPermission2, TPermission3>() where TPermission1 : Permissions.BasePermission, new()
                    where TPermission2 : Permissions.BasePermission, new() where TPermission3 : Permissions.BasePermission, new()
        {
            bool hasPermission1 = false;
            bool hasPermission2 = false;
            bool hasPermission3 = false;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                hasPermission1 = await CheckIfDeviceHasPermission<TPermission1>();
                hasPermission2 = await CheckIfDeviceHasPermission<TPermission2>();
                hasPermission3 = await CheckIfDeviceHasPermission<TPermission3>();
            });

            return hasPermission1 && hasPermission2 && hasPermission3;
        }
    }
}
