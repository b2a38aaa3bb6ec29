// Stand-in for AndroidX core's fingerprint manager (AndroidX.Core.Hardware.Fingerprint): the crypto
// object a fingerprint authentication unlocks.
using System;
using Android.Runtime;

namespace AndroidX.Core.Hardware.Fingerprint
{
    [Register("androidx/core/hardware/fingerprint/FingerprintManagerCompat", DoNotGenerateAcw = true)]
    public sealed partial class FingerprintManagerCompat : Java.Lang.Object
    {
        [Register("androidx/core/hardware/fingerprint/FingerprintManagerCompat$CryptoObject", DoNotGenerateAcw = true)]
        public partial class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Javax.Crypto.Cipher cipher)
            {
                Cipher = cipher;
            }

            public Javax.Crypto.Cipher Cipher { get; }
        }
    }
}
