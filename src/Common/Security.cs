using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class Security
    {
        // AES-256 key of the support mail, made from a fixed phrase.
        static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("support-mail/save-export/v1"));

        /// <summary>
        /// Encrypts plain with AES-CBC under the fixed key and a fresh IV. The result is Base64 of
        /// the IV followed by the cipher text.
        /// </summary>
        public static string Encrypt(string plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = KEY;
                aes.GenerateIV();

                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain ?? string.Empty), aes.IV);

                byte[] output = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, output, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, output, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(output);
            }
        }
    }
}
