/*
 * Provides symmetric encryption helpers for two ciphers: a Rijndael instance whose key and IV come
 * from a password through PBKDF2, and an AES instance whose key comes from the UTF-8 bytes of a
 * string. Both can be built on demand or taken from lazily cached instances that read their
 * secrets from UUSetting. Extension methods wrap encryption and decryption in UTF-8, Base64 and
 * URL-safe Base64 forms. The Rijndael helpers output ciphertext alone and reuse the instance's
 * fixed IV, while the AES helpers put a fresh random IV in front of every ciphertext and rely on
 * that prefix when decrypting.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace PRITALIX
{
    public static class Cryptography
    {
        /// <summary>
        /// Built on first read from the settings password, with a null salt so CreateRijndael falls
        /// back to the settings salt; later changes to the settings do not reach the cached
        /// instance.
        /// </summary>
        static RijndaelManaged _commonRijndael = null;
        public static RijndaelManaged commonRijndael
        {
            get
            {
                if (_commonRijndael == null)
                {
                    _commonRijndael = CreateRijndael(UUSetting.instance.cryptographySetting.rijndaelPassword, null);
                }

                return _commonRijndael;
            }
        }

        /// <summary>
        /// Built once from the settings key; its IV is whatever CreateAes generated, and the AES
        /// decrypt helpers only need that IV to be one block long.
        /// </summary>
        static AesManaged _commonAes = null;
        public static AesManaged commonAes
        {
            get
            {
                if (_commonAes == null)
                {
                    _commonAes = CreateAes(UUSetting.instance.cryptographySetting.aesKey);
                }

                return _commonAes;
            }
        }

        public static RijndaelManaged CreateRijndael(string password, byte[] salt = null)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            if(salt == null)
            {
                // A null salt means the salt configured in settings, so callers that pass null and
                // callers that pass nothing derive the same key.
                salt = Encoding.UTF8.GetBytes(UUSetting.instance.cryptographySetting.rijndaelSalt);
            }

            byte[] key;
            byte[] iv;

            // KeySize and BlockSize are in bits and are read from the new instance, so the derived
            // lengths follow its current settings.
            GenerateKeyFromPassword(password, salt, rijndael.KeySize, out key, rijndael.BlockSize, out iv);

            rijndael.Key = key;
            rijndael.IV = iv;

            return rijndael;
        }

        static void GenerateKeyFromPassword(string password, byte[] salt, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            // Key and IV come from one PBKDF2 stream with 1000 iterations, so the same password
            // and salt always give the same key and IV.
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt) { IterationCount = 1000 };

            key = rfc2898DeriveBytes.GetBytes(keySize/8);
            // The IV is the bytes that follow the key in the stream, e.g. bytes 32 to 47 for a
            // 256-bit key and a 128-bit block.
            iv = rfc2898DeriveBytes.GetBytes(blockSize/8);
        }

        public static byte[] EncryptBytes(this RijndaelManaged rijndael, string sourceString)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(sourceString);
            return EncryptBytes(rijndael, bytes);
        }

        /// <summary>
        /// The result is ciphertext only, with no IV stored, so decryption needs an instance with
        /// the same key and IV.
        /// </summary>
        public static byte[] EncryptBytes(this RijndaelManaged rijndael, byte[] bytes)
        {
            byte[] source;
            using (var cryptoTransform = rijndael.CreateEncryptor())
            {
                source = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            }

            return source;
        }

        public static string Base64UrlFromBase64(string base64)
        {           
            // Removes padding and swaps the two characters that are not URL-safe;
            // Base64FromBase64Url undoes this.
            return base64.TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        public static string Base64FromBase64Url(string base64Url)
        {
            var incoming = base64Url
                .Replace('_', '/')
                .Replace('-', '+');
            // Padding is restored from the length: a 6-character input leaves 2, so "==" brings it
            // to 8. A remainder of 1 is left as is, and Convert.FromBase64String then throws.
            switch (base64Url.Length % 4)
            {
                case 2:
                    incoming += "==";
                    break;
                case 3:
                    incoming += "=";
                    break;
            }
            return incoming;      
        }

        public static string EncryptBase64UrlString(this RijndaelManaged rijndael, string sourceString)
        {
            return Base64UrlFromBase64(Convert.ToBase64String(EncryptBytes(rijndael, sourceString)));
        }

        /// <summary>
        /// Reverses EncryptBase64UrlString: restore standard Base64, decode it, then decrypt to
        /// UTF-8 text.
        /// </summary>
        public static string DecryptBase64UrlString(this RijndaelManaged rijndael, string sourceString)
        {
            return DecryptString(rijndael, Convert.FromBase64String(Base64FromBase64Url(sourceString)));
        }

        public static string EncryptString(this RijndaelManaged rijndael, string sourceString)
        {
            return Convert.ToBase64String(EncryptBytes(rijndael, sourceString));
        }

        public static string DecryptString(this RijndaelManaged rijndael, byte[] sourceBytes)
        {
            return Encoding.UTF8.GetString(DecryptBytes(rijndael, sourceBytes));
        }

        public static byte[] DecryptBytes(this RijndaelManaged rijndael, byte[] sourceBytes)
        {
            byte[] bytes;

            using (var cryptoTransform = rijndael.CreateDecryptor())
            {
                bytes = cryptoTransform.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
            }

            return bytes;
        }

        public static string DecryptString(this RijndaelManaged rijndael, string sourceString)
        {
            return DecryptString(rijndael, Convert.FromBase64String(sourceString));
        }

        public static AesManaged CreateAes(string key)
        {
            AesManaged aes = new AesManaged();
            aes.BlockSize = 128;
            aes.KeySize = 256;
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            // The key is always 32 bytes, whatever the length of the string.
            byte[] keyBytes = new byte[32];
            byte[] srcKeyBytes = System.Text.Encoding.UTF8.GetBytes(key);

            // UTF-8 bytes are copied up to 32 and any remaining slots are zero; a 3-byte key such
            // as "abc" fills slots 0 to 2 and leaves 29 zeros, and bytes past 32 are dropped.
            for (int i = 0; i < keyBytes.Length; ++i)
            {
                if (i < srcKeyBytes.Length)
                {
                    keyBytes[i] = srcKeyBytes[i];
                }
                else
                {
                    keyBytes[i] = 0;
                }
            }

            aes.Key = keyBytes;
            // Decryption never needs this IV to match the one used to encrypt; it only uses its
            // length.
            aes.GenerateIV();

            return aes;
        }

        /// <summary>
        /// Output is Base64 of a random 16-byte IV followed by the ciphertext, so encrypting the
        /// same text twice gives different strings.
        /// </summary>
        public static string EncryptStringWithIV(this AesManaged aes, string sourceString)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
            var iv = new byte[aes.BlockSize / 8];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            using (var encryptor = aes.CreateEncryptor(aes.Key, iv))
            {
                var encryptedBytes = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                var ivAndEncryptedBytes = new byte[iv.Length + encryptedBytes.Length];
                Array.Copy(iv, ivAndEncryptedBytes, iv.Length);
                Array.Copy(encryptedBytes, 0, ivAndEncryptedBytes, iv.Length, encryptedBytes.Length);

                return Convert.ToBase64String(ivAndEncryptedBytes);
            }
        }

        /// <summary>
        /// The whole buffer, IV prefix included, goes through CBC with the instance IV. The first
        /// decrypted block is garbage, but each later block is XORed with the block before it, so
        /// the prefix acts as the real IV and the rest decrypts correctly. Dropping IV.Length bytes
        /// removes the garbage block, which only works while the instance IV is one block long.
        /// </summary>
        public static string DecryptStringWithIV(this AesManaged aes, string sourceString)
        {
            var bytes = System.Convert.FromBase64String(sourceString);
            using (var decryptor = aes.CreateDecryptor())
            {
                var decryptedBytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                var decryptedBytesWithoutIV = new byte[decryptedBytes.Length - aes.IV.Length];
                Array.Copy(decryptedBytes, aes.IV.Length, decryptedBytesWithoutIV, 0, decryptedBytesWithoutIV.Length);

                return System.Text.Encoding.UTF8.GetString(decryptedBytesWithoutIV);
            }
        }

        public static string EncryptString(this AesManaged aes, string str)
        {
            return Convert.ToBase64String(EncryptBytes(aes, Encoding.UTF8.GetBytes(str)));
        }

        public static string EncryptString(this AesManaged aes, byte[] bytes)
        {
            return Convert.ToBase64String(EncryptBytes(aes, bytes));
        }

        public static string DecryptString(this AesManaged aes, string str)
        {
            return Encoding.UTF8.GetString(DecryptBytes(aes, Convert.FromBase64String(str)));
        }

        public static string DecryptString(this AesManaged aes, byte[] bytes)
        {
            return Encoding.UTF8.GetString(DecryptBytes(aes, bytes));
        }

        /// <summary>
        /// Same IV-prefixed layout as EncryptStringWithIV, but returns the raw bytes.
        /// </summary>
        public static byte[] EncryptBytes(this AesManaged aes, byte[] bytes)
        {
            var iv = new byte[aes.BlockSize / 8];
            using (var rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            using (var encryptor = aes.CreateEncryptor(aes.Key, iv)) {
                var encryptedBytes = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                var ivAndEncryptedBytes = new byte[iv.Length + encryptedBytes.Length];
                Array.Copy(iv, ivAndEncryptedBytes, iv.Length);
                Array.Copy(encryptedBytes, 0, ivAndEncryptedBytes, iv.Length, encryptedBytes.Length);

                return ivAndEncryptedBytes;
            }
        }

        /// <summary>
        /// Uses the same prefix-discarding CBC trick as DecryptStringWithIV, so the input must be
        /// the full IV-plus-ciphertext buffer.
        /// </summary>
        public static byte[] DecryptBytes(this AesManaged aes, byte[] bytes)
        {
            using (var decryptor = aes.CreateDecryptor()) {
                var decryptedBytes = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                var decryptedBytesWithoutIV = new byte[decryptedBytes.Length - aes.IV.Length];
                Array.Copy(decryptedBytes, aes.IV.Length, decryptedBytesWithoutIV, 0, decryptedBytesWithoutIV.Length);

                return decryptedBytesWithoutIV;
            }
        }

        /// <summary>
        /// The string is plaintext here and is encoded as UTF-8.
        /// </summary>
        public static byte[] EncryptBytes(this AesManaged aes, string str)
        {
            return EncryptBytes(aes, Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// Unlike the EncryptBytes string overload, this string is Base64 ciphertext, not
        /// plaintext.
        /// </summary>
        public static byte[] DecryptBytes(this AesManaged aes, string str)
        {
            return DecryptBytes(aes, Convert.FromBase64String(str));
        }

        public static string EncryptBase64UrlString(this AesManaged aes, string str)
        {
            // Produces the same IV-prefixed bytes as EncryptBytes, written as URL-safe Base64
            // without padding.
            return Base64UrlFromBase64(Convert.ToBase64String(EncryptBytes(aes, str)));
        }

        public static string DecryptBase64UrlString(this AesManaged aes, string str)
        {
            // Routes through DecryptString with bytes, so the IV prefix is removed in
            // DecryptBytes.
            return DecryptString(aes, Convert.FromBase64String(Base64FromBase64Url(str)));
        }
    }
}
