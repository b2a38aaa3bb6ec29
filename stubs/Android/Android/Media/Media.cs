// Stand-in for Mono.Android's sound (Android.Media): the stand-in device has no speaker; a tone played or
// a ringtone asked for is printed for the person at the host.
using System;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream
    {
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    public enum Tone
    {
        CdmaAlertCallGuard = 93,
        PropBeep = 27,
    }

    [Flags]
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
        All = 7,
    }

    [Register("android/media/ToneGenerator", DoNotGenerateAcw = true)]
    public partial class ToneGenerator : Java.Lang.Object
    {
        public ToneGenerator(Stream streamType, int volume)
        {
            StreamType = streamType;
            Volume = volume;
        }

        public Stream StreamType { get; }
        public int Volume { get; }

        /// <summary>
        /// Prints instead of playing and always returns true.
        /// </summary>
        public bool StartTone(Tone toneType, int durationMs)
        {
            App.AndroidSystem.Screen.WriteLine("[tone] {0} {1} ms", toneType, durationMs);
            return true;
        }
    }

    [Register("android/media/RingtoneManager", DoNotGenerateAcw = true)]
    public partial class RingtoneManager : Java.Lang.Object
    {
        public static Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
        }
    }
}
