// Stand-in for Mono.Android's key store (Java.Security, with Android's "AndroidKeyStore" provider): keys
// live in the stand-in device's memory for as long as the app runs, by store type and alias.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Security
{
    [Register("java/security/Key", "", "Java.Security.IKeyInvoker")]
    public partial interface IKey : IJavaObject
    {
        string Algorithm { get; }

        string Format { get; }

        byte[] GetEncoded();
    }

    [Register("java/security/GeneralSecurityException", DoNotGenerateAcw = true)]
    public partial class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message) : base(message)
        {
        }
    }

    [Register("java/security/InvalidKeyException", DoNotGenerateAcw = true)]
    public partial class InvalidKeyException : GeneralSecurityException
    {
        public InvalidKeyException(string message) : base(message)
        {
        }
    }

    [Register("java/security/KeyStore", DoNotGenerateAcw = true)]
    public partial class KeyStore : Java.Lang.Object
    {
        static readonly Dictionary<string, Dictionary<string, IKey>> stores = new Dictionary<string, Dictionary<string, IKey>>();

        readonly Dictionary<string, IKey> entries;

        KeyStore(Dictionary<string, IKey> entries)
        {
            this.entries = entries;
        }

        /// <summary>
        /// Any type name gives a store here, made empty on first use, where Java throws
        /// KeyStoreException for a type no provider supports.
        /// </summary>
        public static KeyStore GetInstance(string type)
        {
            return new KeyStore(Store(type));
        }

        internal static Dictionary<string, IKey> Store(string type)
        {
            lock (stores)
            {
                Dictionary<string, IKey> entries;
                if (!stores.TryGetValue(type, out entries))
                {
                    entries = new Dictionary<string, IKey>();
                    stores[type] = entries;
                }
                return entries;
            }
        }

        /// <summary>
        /// Does nothing here, and the other methods work without it, whereas Java throws
        /// KeyStoreException from a key store that was never loaded.
        /// </summary>
        public void Load(ILoadStoreParameter param)
        {
        }

        public bool IsKeyEntry(string alias)
        {
            lock (entries)
            {
                return entries.ContainsKey(alias);
            }
        }

        public bool ContainsAlias(string alias) => IsKeyEntry(alias);

        public IKey GetKey(string alias, char[] password)
        {
            lock (entries)
            {
                IKey key;
                return entries.TryGetValue(alias, out key) ? key : null;
            }
        }

        public void DeleteEntry(string alias)
        {
            lock (entries)
            {
                entries.Remove(alias);
            }
        }

        [Register("java/security/KeyStore$LoadStoreParameter", "", "Java.Security.KeyStore/ILoadStoreParameterInvoker")]
        public partial interface ILoadStoreParameter : IJavaObject
        {
        }
    }
}

namespace Java.Security.Spec
{
    [Register("java/security/spec/AlgorithmParameterSpec", "", "Java.Security.Spec.IAlgorithmParameterSpecInvoker")]
    public partial interface IAlgorithmParameterSpec : IJavaObject
    {
    }
}
