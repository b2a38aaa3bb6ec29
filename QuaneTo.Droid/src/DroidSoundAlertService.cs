/*
 * Gives a short alert: a 200 ms vibration plus a 200 ms tone on the alarm stream at volume 100,
 * the top of ToneGenerator's 0–100 range. Any exception is swallowed, so Beep never throws to its
 * caller.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using QuaneTo.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace QuaneTo.Droid
{
    public class DroidSoundAlertService : ISoundAlertService
    {
        private ToneGenerator _tone;

        public void Beep()
        {
            try
            {
                var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                var vibrator = (Vibrator)activity.Activity.GetSystemService(Context.VibratorService);
                vibrator.Vibrate(200);
                if (_tone == null)
                    _tone = new ToneGenerator(Stream.Alarm, 100);
                _tone.StartTone(Tone.CdmaAlertCallGuard, 200);
            }
            catch (System.Exception ex)
            {

            }
        }
    }
}
