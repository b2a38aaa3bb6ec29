/*
 * Encrypts strings to Base64 text and decrypts that text back, using AES in CBC mode with a key
 * and IV derived from a password. Encrypt and Decrypt turn their inputs into bytes and hash the
 * password with SHA-256. They then hand the hash and the salt to EncryptBytes or DecryptBytes,
 * which run Rfc2898DeriveBytes over them. Both directions derive the key and IV the same way from
 * the same static settings, so text only decrypts with the password and salt it was encrypted
 * with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QuaneTo.DataAccess
{
    public class CodingHelper
    {
        #region Variables

        // This constant is used to determine the keysize of the encryption algorithm in bits.
        // We divide this by 8 within the code below to get the equivalent number of bytes.
        private static readonly int blockSize = 128;
        /// <summary>
        /// The key takes the first 256 / 8 = 32 derived bytes; changing this or the block size
        /// stops earlier ciphertexts from decrypting.
        /// </summary>
        private static readonly int keySize = 256;
        /// <summary>
        /// PBKDF2 round count shared by both directions; it must stay the same for existing
        /// ciphertexts to decrypt.
        /// </summary>
        private static readonly int iterations = 100;
        /// <summary>
        /// Used when a caller passes no salt. Rfc2898DeriveBytes rejects salts shorter than 8
        /// bytes, so a caller's salt needs at least that length.
        /// </summary>
        private static readonly byte[] defaultSalt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        #endregion

        #region Encrypt/Decrypt methods

        /// <summary>
        /// Encrypt text
        /// </summary>
        public static string Encrypt(string plainText, string password, byte[] salt = null)
        {
            try
            {
                // Null plain text returns null instead of throwing. An empty string is still
                // encrypted into one padded 16-byte block, which gives 24 Base64 characters.
                if (plainText == null)
                    return null;

                // A null password derives the same key as an empty one.
                if (password == null)
                    password = String.Empty;

                // Get the bytes of the string
                var bytesToBeEncrypted = Encoding.UTF8.GetBytes(plainText);
                // The UTF-8 bytes are hashed below, so a password of any length becomes 32 bytes
                // before key derivation.
                var passwordBytes = Encoding.UTF8.GetBytes(password);

                // Hash the password with SHA256
                passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

                // Decrypt must receive the same salt, or the same fallback, for the round trip to
                // work.
                var bytesEncrypted = EncryptBytes(bytesToBeEncrypted, passwordBytes, salt ?? defaultSalt);

                // Base64 output length is 4 * ceil(n / 3); for example, 20 text bytes pad to 32
                // cipher bytes and give 44 characters.
                return Convert.ToBase64String(bytesEncrypted);
            }
            catch (Exception ex)
            {
                // Any failure, such as a salt under 8 bytes, reaches the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Decrypt text
        /// </summary>
        public static string Decrypt(string encryptedText, string password, byte[] salt = null)
        {
            try
            {
                // Null input returns null, mirroring Encrypt.
                if (encryptedText == null)
                    return null;

                if (password == null)
                    password = String.Empty;

                // Get the bytes of the string
                var bytesToBeDecrypted = Convert.FromBase64String(encryptedText);
                // Input that is not valid Base64 has already thrown a FormatException above; the
                // password is prepared exactly as in Encrypt so that the same key comes out.
                var passwordBytes = Encoding.UTF8.GetBytes(password);

    
                // Hash the password with SHA256
                passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

                // A wrong password or salt derives a different key and IV, and the padding check
                // then usually throws a CryptographicException.
                var bytesDecrypted = DecryptBytes(bytesToBeDecrypted, passwordBytes, salt ?? defaultSalt);

                // Bytes are read back as UTF-8, matching how Encrypt encoded them.
                return Encoding.UTF8.GetString(bytesDecrypted);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Encrypt/Decrypt bytes methods

        /// <summary>
        /// Encrypt bytes
        /// </summary>
        static byte[] EncryptBytes(byte[] bytesToBeEncrypted, byte[] password, byte[] salt)
        {
            byte[] encryptedBytes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    // One derived stream gives both values: the first GetBytes call yields the key
                    // and the next continues for the IV, so the key must be read first here and in
                    // DecryptBytes.
                    var key = new Rfc2898DeriveBytes(password, salt, iterations);

                    // Sizes are set before Key and IV are assigned, because a key or IV of a
                    // length the sizes don't allow is rejected.
                    AES.BlockSize = blockSize;
                    AES.KeySize = keySize;
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    // CBC with the default PKCS7 padding; DecryptBytes must use the same mode.
                    AES.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                        // Close flushes the final padded block; ToArray still works on a closed
                        // MemoryStream, so the bytes are taken after Close.
                        cs.Close();
                        encryptedBytes = ms.ToArray();
                    }
                }
            }

            return encryptedBytes;
        }

        /// <summary>
        /// Decrypt bytes
        /// </summary>
        static byte[] DecryptBytes(byte[] bytesToBeDecrypted, byte[] password, byte[] salt)
        {
            byte[] decryptedBytes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    var key = new Rfc2898DeriveBytes(password, salt, iterations);

                    AES.BlockSize = blockSize;
                    AES.KeySize = keySize;
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    AES.Mode = CipherMode.CBC;

                    // Ciphertext is written through the decryptor into ms; Close strips the
                    // padding and throws if it is invalid.
                    using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        cs.Close();
                        decryptedBytes = ms.ToArray();
                    }
                }
            }
            return decryptedBytes;
        }

        #endregion
    }
}
