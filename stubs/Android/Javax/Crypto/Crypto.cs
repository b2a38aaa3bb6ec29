// Stand-in for Mono.Android's javax.crypto (Javax.Crypto): AES keys generated into a key store, and the
// AES/CBC/PKCS7Padding cipher, computed with .NET's AES.
using System;
using System.Security.Cryptography;
using Android.Runtime;
using Java.Security;
using Java.Security.Spec;

namespace Javax.Crypto
{
    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2,
    }

    [Register("javax/crypto/SecretKey", "", "Javax.Crypto.ISecretKeyInvoker")]
    public partial interface ISecretKey : IKey
    {
    }

    internal sealed class SecretKey : Java.Lang.Object, ISecretKey
    {
        readonly byte[] material;

        public SecretKey(string algorithm, byte[] material)
        {
            Algorithm = algorithm;
            this.material = material;
        }

        public string Algorithm { get; }
        public string Format => "RAW";
        /// <summary>
        /// Returns a copy of the raw bytes, where a key held by Android's key store gives null.
        /// </summary>
        public byte[] GetEncoded() => (byte[])material.Clone();
    }

    [Register("javax/crypto/KeyGenerator", DoNotGenerateAcw = true)]
    public partial class KeyGenerator : Java.Lang.Object
    {
        readonly string algorithm;
        readonly string provider;
        IAlgorithmParameterSpec spec;

        KeyGenerator(string algorithm, string provider)
        {
            this.algorithm = algorithm;
            this.provider = provider;
        }

        /// <summary>
        /// Any provider name is accepted here, where Java throws NoSuchProviderException for one
        /// not registered.
        /// </summary>
        public static KeyGenerator GetInstance(string algorithm, string provider)
        {
            return new KeyGenerator(algorithm, provider);
        }

        public void Init(IAlgorithmParameterSpec @params)
        {
            spec = @params;
        }

        /// <summary>A new 256-bit key; with a key store spec it is kept in the store under the spec's alias.</summary>
        public ISecretKey GenerateKey()
        {
            var key = new SecretKey(algorithm, RandomNumberGenerator.GetBytes(32));
            var keystoreSpec = spec as Android.Security.Keystore.KeyGenParameterSpec;
            if (keystoreSpec != null)
            {
                var store = KeyStore.Store(provider);
                lock (store)
                {
                    store[keystoreSpec.KeystoreAlias] = key;
                }
            }
            return key;
        }
    }

    [Register("javax/crypto/Cipher", DoNotGenerateAcw = true)]
    public partial class Cipher : Java.Lang.Object
    {
        readonly string transformation;
        Aes aes;
        CipherMode mode;

        Cipher(string transformation)
        {
            this.transformation = transformation;
        }

        public static Cipher GetInstance(string transformation)
        {
            if (!string.Equals(transformation, "AES/CBC/PKCS7Padding", StringComparison.OrdinalIgnoreCase))
            {
                throw new NoSuchAlgorithmException("Cannot find any provider supporting " + transformation);
            }
            return new Cipher(transformation);
        }

        public string Algorithm => transformation;

        public void Init(CipherMode opmode, IKey key)
        {
            if (key == null)
            {
                throw new InvalidKeyException("no key");
            }
            mode = opmode;
            aes = Aes.Create();
            aes.Key = key.GetEncoded();
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // A new random IV in either mode, and Init takes no IV, where a Java CBC cipher
            // refuses to init for decryption without one.
            aes.GenerateIV();
        }

        public byte[] GetIV() => aes?.IV;

        public byte[] DoFinal(byte[] input)
        {
            using (var transform = mode == CipherMode.EncryptMode ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                return transform.TransformFinalBlock(input, 0, input.Length);
            }
        }
    }
}

namespace Java.Security
{
    [Register("java/security/NoSuchAlgorithmException", DoNotGenerateAcw = true)]
    public partial class NoSuchAlgorithmException : GeneralSecurityException
    {
        public NoSuchAlgorithmException(string message) : base(message)
        {
        }
    }
}
