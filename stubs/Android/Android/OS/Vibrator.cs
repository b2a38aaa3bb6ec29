// Stand-in for Mono.Android's vibrator (Android.OS.Vibrator): the stand-in device tells the person at
// the host that it vibrates.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Vibrator", DoNotGenerateAcw = true)]
    public abstract partial class Vibrator : Java.Lang.Object
    {
        internal static readonly Vibrator Instance = new DeviceVibrator();

        public virtual bool HasVibrator => true;

        public virtual void Vibrate(long milliseconds)
        {
            App.AndroidSystem.Screen.WriteLine("[vibrate] {0} ms", milliseconds);
        }

        sealed class DeviceVibrator : Vibrator
        {
        }
    }
}
