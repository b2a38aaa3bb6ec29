// Stand-in for Mono.Android's key store parameters (Android.Security.Keystore).
using System;
using Android.Runtime;
using Java.Security.Spec;

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2,
        Sign = 4,
        Verify = 8,
    }

    [Register("android/security/keystore/KeyGenParameterSpec", DoNotGenerateAcw = true)]
    public sealed partial class KeyGenParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        KeyGenParameterSpec(Builder builder)
        {
            KeystoreAlias = builder.Alias;
            Purposes = builder.Purposes;
            BlockModes = builder.BlockModes;
            EncryptionPaddings = builder.EncryptionPaddings;
            IsUserAuthenticationRequired = builder.UserAuthenticationRequired;
        }

        public string KeystoreAlias { get; }
        public KeyStorePurpose Purposes { get; }
        /// <summary>
        /// Returns the very array given to SetBlockModes, so later changes to that array show here.
        /// On a device the binding hands back a fresh copy.
        /// </summary>
        public string[] BlockModes { get; }
        public string[] EncryptionPaddings { get; }
        public bool IsUserAuthenticationRequired { get; }

        [Register("android/security/keystore/KeyGenParameterSpec$Builder", DoNotGenerateAcw = true)]
        public sealed partial class Builder : Java.Lang.Object
        {
            public Builder(string keystoreAlias, KeyStorePurpose purposes)
            {
                Alias = keystoreAlias;
                Purposes = purposes;
            }

            internal string Alias { get; }
            internal KeyStorePurpose Purposes { get; }
            internal string[] BlockModes { get; private set; } = new string[0];
            internal string[] EncryptionPaddings { get; private set; } = new string[0];
            internal bool UserAuthenticationRequired { get; private set; }

            public Builder SetBlockModes(params string[] blockModes) { BlockModes = blockModes; return this; }
            public Builder SetEncryptionPaddings(params string[] paddings) { EncryptionPaddings = paddings; return this; }
            public Builder SetUserAuthenticationRequired(bool required) { UserAuthenticationRequired = required; return this; }

            public KeyGenParameterSpec Build() => new KeyGenParameterSpec(this);
        }
    }

    [Register("android/security/keystore/KeyPermanentlyInvalidatedException", DoNotGenerateAcw = true)]
    public partial class KeyPermanentlyInvalidatedException : Java.Security.InvalidKeyException
    {
        public KeyPermanentlyInvalidatedException(string message) : base(message)
        {
        }
    }
}
