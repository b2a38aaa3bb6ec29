using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using AndroidX.Core.Hardware.Fingerprint;
using Galnolio.MvvmCross.TranslatePlugin;
using Java.Lang;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.DataAccess;
using QuaneTo.Droid.Utils;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Fingerprint sign-in through the device's sensor. A registered fingerprint login holds the
    /// session's tokens; a recognised finger unlocks them.
    /// </summary>
    public class DroidFingerprintService : IFingerprintService
    {
        private CancellationSignal cancellationSignal;
        private FingerprintManagerCompat.CryptoObject cryptoObject;

        private FingerprintManagerCompat FingerprintManager => FingerprintManagerCompat.From(Application.Context);

        /// <summary>
        /// Offered only when the device has a sensor and at least one enrolled finger.
        /// </summary>
        public FingerprintResult IsAvailable()
        {
            if (FingerprintManager.IsHardwareDetected && FingerprintManager.HasEnrolledFingerprints)
            {
                return new FingerprintResult(BiometryType.Fingerprint);
            }

            return new FingerprintResult(BiometryType.None);
        }

        /// <summary>
        /// Prepares the keystore cipher that a recognised finger unlocks.
        /// </summary>
        public FingerprintResult Start()
        {
            var result = IsAvailable();
            if (result.Result == BiometryType.Fingerprint && cryptoObject == null)
            {
                cryptoObject = new CryptoObjectHelper().BuildCryptoObject();
            }

            return result;
        }

        /// <summary>
        /// Stops listening to the sensor; a finger touched later reaches no callback.
        /// </summary>
        public void Stop()
        {
            cancellationSignal?.Cancel();
            cancellationSignal = null;
        }

        /// <summary>
        /// Listens to the sensor until Stop: the callback gets false for each finger that is not
        /// recognised and true for one that is.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Stop();
            Start();
            cancellationSignal = new CancellationSignal();
            FingerprintManager.Authenticate(cryptoObject, 0, cancellationSignal, new FingerprintAuthenticationCallback(callback), null);
        }

        /// <summary>
        /// Registers the signed-in session for fingerprint login once a finger is recognised; the
        /// first answer of the sensor ends the registration.
        /// </summary>
        public void Register(Action<Fingerprint, string> callback)
        {
            Authenticate(isRecognised =>
            {
                Stop();
                if (isRecognised)
                {
                    var userRepository = Mvx.Resolve<IUserRepository>();
                    callback(new Fingerprint { AccessToken = userRepository.GetAccessToken(), RefreshToken = userRepository.GetRefreshToken() }, null);
                }
                else
                {
                    callback(null, Mvx.Resolve<ITranslatePlugin>().GetText("RegisterFingerprintError"));
                }
            });
        }

        public void SelectFingerprint(List<Fingerprint> fingerprints, Action<Fingerprint> callback)
        {
            var items = fingerprints.Select(x => new ListPopupItem(x, x.UserName)).ToList();
            Mvx.Resolve<IListPopup>().Show(Mvx.Resolve<ITranslatePlugin>().GetText("LoginViaFingerprint"), items).ContinueWith(task =>
            {
                if (task.Result != null)
                {
                    callback(task.Result.Item as Fingerprint);
                }
            });
        }

        /// <summary>
        /// The id this device signs in with. It is kept in the settings, which a logout leaves in
        /// place; refreshId replaces it with a new one.
        /// </summary>
        public string GetDeviceId(bool refreshId = false)
        {
            var settingsRepository = Mvx.Resolve<ISettingsRepository>();
            var deviceId = settingsRepository.GetSettingsValue(SettingsKeys.DeviceId.ToString());
            if (refreshId || string.IsNullOrEmpty(deviceId))
            {
                deviceId = Guid.NewGuid().ToString();
                settingsRepository.SaveSettings(SettingsKeys.DeviceId.ToString(), deviceId);
            }

            return deviceId;
        }

        private class FingerprintAuthenticationCallback : FingerprintManagerCompat.AuthenticationCallback
        {
            /// <summary>
            /// Error code the sensor reports when listening was cancelled through Stop.
            /// </summary>
            private const int FingerprintErrorCanceled = 5;

            private readonly Action<bool> callback;

            public FingerprintAuthenticationCallback(Action<bool> callback)
            {
                this.callback = callback;
            }

            public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
            {
                callback(true);
            }

            public override void OnAuthenticationFailed()
            {
                callback(false);
            }

            public override void OnAuthenticationError(int errMsgId, ICharSequence errString)
            {
                if (errMsgId != FingerprintErrorCanceled)
                {
                    callback(false);
                }
            }
        }
    }
}
