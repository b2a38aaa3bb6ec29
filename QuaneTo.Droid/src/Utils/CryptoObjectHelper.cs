/*
 * Builds a fingerprint CryptoObject around an AES/CBC/PKCS7Padding cipher. The cipher's key is
 * stored in the Android Keystore and requires user authentication. The constructor opens the
 * keystore. BuildCryptoObject calls CreateCipher, which gets the key through GetKey, and GetKey
 * generates the key on first use. If the key has been permanently invalidated, it is deleted and
 * recreated once before failing.
 */
using System;
using AndroidX.Core.Hardware.Fingerprint;
using Java.Security;
using Javax.Crypto;

using static Android.Security.Keystore.KeyStorePurpose;

namespace QuaneTo.Droid.Utils
{
    public class CryptoObjectHelper
    {
        static readonly string KEY_NAME = "QuaneTo.CryptoObjectHelper.FingerprintKey";
        static readonly string KEYSTORE_NAME = "AndroidKeyStore";
        static readonly string KEY_ALGORITHM = "AES";
        static readonly string BLOCK_MODE = "CBC";
        static readonly string ENCRYPTION_PADDING = "PKCS7Padding";
        static readonly string TRANSFORMATION = $"{KEY_ALGORITHM}/{BLOCK_MODE}/{ENCRYPTION_PADDING}";

        /// <summary>
        /// Opened once per helper instance. Every key lookup, creation and deletion goes through
        /// it.
        /// </summary>
        readonly KeyStore keyStore;

        public CryptoObjectHelper()
        {
            keyStore = KeyStore.GetInstance(KEYSTORE_NAME);
            // Load(null) initialises the Android keystore; it must run before entries can be
            // queried.
            keyStore.Load(null);
        }

        public FingerprintManagerCompat.CryptoObject BuildCryptoObject()
        {
            var cipher = CreateCipher();
            return new FingerprintManagerCompat.CryptoObject(cipher);
        }

        Cipher CreateCipher(bool retry = true)
        {
            var key = GetKey();
            var cipher = Cipher.GetInstance(TRANSFORMATION);
            try
            {
                // Initialised for encryption with the stored key. The key was created with user
                // authentication required, so the fingerprint prompt must succeed before this
                // cipher can be used.
                cipher.Init(CipherMode.EncryptMode, key);
            }
            catch (Android.Security.Keystore.KeyPermanentlyInvalidatedException e)
            {
                // Deleting the entry makes the next GetKey call generate a fresh key.
                keyStore.DeleteEntry(KEY_NAME);
                // The retry flag allows only one new attempt, so a second invalidation throws
                // instead of recursing forever.
                if (retry)
                {
                    return CreateCipher(false);
                }
                else
                {
                    throw new Exception($"CreateCipher Error: {e.Message}");
                }
            }

            return cipher;
        }

        IKey GetKey()
        {
            // There is no entry on first use or after a deletion in CreateCipher, so a key is
            // generated then.
            if (!keyStore.IsKeyEntry(KEY_NAME))
                CreateKey();

            return keyStore.GetKey(KEY_NAME, null);
        }

        void CreateKey()
        {
            var keyGen = KeyGenerator.GetInstance(KEY_ALGORITHM, KEYSTORE_NAME);
            // The key is allowed both encryption and decryption, with the same block mode and
            // padding as TRANSFORMATION; otherwise Init would reject it.
            var builder = new Android.Security.Keystore.KeyGenParameterSpec.Builder(KEY_NAME, Encrypt | Decrypt)
                .SetBlockModes(BLOCK_MODE)
                .SetEncryptionPaddings(ENCRYPTION_PADDING)
                .SetUserAuthenticationRequired(true);
            var spec = builder.Build();
            keyGen.Init(spec);
            // The generated key is stored in the keystore under KEY_NAME, where GetKey reads it
            // back.
            keyGen.GenerateKey();
        }
    }
}
