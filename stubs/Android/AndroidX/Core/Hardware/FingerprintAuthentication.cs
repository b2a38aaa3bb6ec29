// Stand-in for AndroidX core's fingerprint authentication (FingerprintManagerCompat.From, Authenticate
// and its callback): the stand-in device has a sensor with an enrolled finger (the host may take
// either away), and the finger on the sensor is what the person at the host answers
// (Android.App.HostInput). Each answer reaches the callback on the UI thread.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace AndroidX.Core.Hardware.Fingerprint
{
    public sealed partial class FingerprintManagerCompat
    {
        /// <summary>Error code of a cancelled authentication (FINGERPRINT_ERROR_CANCELED).</summary>
        const int ErrorCanceled = 5;

        FingerprintManagerCompat(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Whether the stand-in device has a fingerprint sensor (the host may change it).</summary>
        public static bool SensorPresent { get; set; } = true;

        /// <summary>Whether a finger is enrolled on the stand-in device (the host may change it).</summary>
        public static bool FingerEnrolled { get; set; } = true;

        public static FingerprintManagerCompat From(Context context)
        {
            return new FingerprintManagerCompat(context);
        }

        public bool IsHardwareDetected => SensorPresent;

        public bool HasEnrolledFingerprints => SensorPresent && FingerEnrolled;

        /// <summary>Listens to the sensor until a finger is recognised or the signal cancels it; a
        /// finger that is not recognised is reported and listening goes on. An empty answer (or the
        /// end of the host's input) takes no finger to the sensor and stops listening.</summary>
        public void Authenticate(CryptoObject crypto, int flags, CancellationSignal cancel, AuthenticationCallback callback, Android.OS.Handler handler)
        {
            if (cancel != null)
            {
                cancel.CancelEvent += (sender, e) => AndroidSystem.RunOnUiThread(() =>
                    callback.OnAuthenticationError(ErrorCanceled, new Java.Lang.String("Fingerprint operation canceled.")));
            }
            Task.Run(() =>
            {
                while (cancel == null || !cancel.IsCanceled)
                {
                    var answer = HostInput.Read("[fingerprint] a finger on the sensor: y = the enrolled finger, n = another finger, empty = none");
                    if (string.IsNullOrWhiteSpace(answer) || (cancel != null && cancel.IsCanceled))
                    {
                        return;
                    }
                    var recognised = answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
                    AndroidSystem.RunOnUiThread(() =>
                    {
                        if (recognised)
                        {
                            callback.OnAuthenticationSucceeded(new AuthenticationResult(crypto));
                        }
                        else
                        {
                            callback.OnAuthenticationFailed();
                        }
                    });
                    if (recognised)
                    {
                        return;
                    }
                }
            });
        }

        [Register("androidx/core/hardware/fingerprint/FingerprintManagerCompat$AuthenticationCallback", DoNotGenerateAcw = true)]
        public abstract partial class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }

            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString)
            {
            }

            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }
        }

        [Register("androidx/core/hardware/fingerprint/FingerprintManagerCompat$AuthenticationResult", DoNotGenerateAcw = true)]
        public sealed partial class AuthenticationResult : Java.Lang.Object
        {
            public AuthenticationResult(CryptoObject crypto)
            {
                CryptoObject = crypto;
            }

            public CryptoObject CryptoObject { get; }
        }
    }
}
