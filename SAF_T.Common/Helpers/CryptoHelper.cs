/*
 * Encrypts and decrypts strings with Rijndael in CBC mode. The 32-byte key is derived through
 * Rfc2898DeriveBytes from a fixed password and salt, and the IV is fixed as well, so equal
 * plaintexts always give equal ciphertexts. Encrypt turns UTF-8 bytes into zero-padded blocks and
 * returns Base64. Decrypt reverses this without padding removal, then trims the trailing NUL
 * characters left by the zero padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SAF_T.Common.Helpers
{
    public class CryptoHelper
    {
        static readonly string PasswordHashPwd = "PASSWORD_PLACEHOLDER";
        static readonly string SaltKeyPwd = "SALT_PLACEHOLDER";
        /// <summary>
        /// Its ASCII bytes are used directly as the IV, so it must encode to exactly one block (16
        /// bytes for the default 128-bit block size).
        /// </summary>
        static readonly string VIKeyPwd = "IV_PLACEHOLDER16";
        /// <summary>
        /// EncryptData is an instance wrapper, while DecryptData is static; Encrypt itself is also
        /// public and static.
        /// </summary>
        public string EncryptData(string DataString) => Encrypt(DataString);
        public static string DecryptData(string DataString) => Decrypt(DataString);

        public static string Encrypt(string plainText)
        {
            string PasswordHash = "";
            string SaltKey = "";
            string VIKey = "";
            PasswordHash = PasswordHashPwd;
            SaltKey = SaltKeyPwd;
            VIKey = VIKeyPwd;
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // 256 / 8 requests 32 bytes, a 256-bit key, derived with the default iteration count.
            // Encrypt and Decrypt must derive it identically.
            var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
            // Zero padding fills the last block with 0x00. A 5-byte text becomes 16 bytes, and a
            // 16-byte text gains no extra block.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
            byte[] cipherTextBytes;

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    // Taken after FlushFinalBlock so that the padded final block is included in
                    // the output.
                    cipherTextBytes = memoryStream.ToArray();
                    cryptoStream.Close();
                }

                memoryStream.Close();
            }

            return Convert.ToBase64String(cipherTextBytes);
        }

        static string Decrypt(string encryptedText)
        {
            string PasswordHash = "";
            string SaltKey = "";
            string VIKey = "";
            PasswordHash = PasswordHashPwd;
            SaltKey = SaltKeyPwd;
            VIKey = VIKeyPwd;
            var cipherTextBytes = Convert.FromBase64String(encryptedText);
            var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
            // Padding is None because zero padding cannot be told apart from data by the cipher.
            // The zeros are removed by TrimEnd below.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.None };

            var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // With no padding removed, the plaintext is as long as the ciphertext, so this buffer
            // fits it.
            var plainTextBytes = new byte[cipherTextBytes.Length];

            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();
            // Trimming NULs also drops any genuine trailing NUL characters the original text had.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
        }
    }
}
