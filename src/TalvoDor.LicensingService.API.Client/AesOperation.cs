/*
 * Encrypts and decrypts strings with AES, using a text key and an IV string supplied by the caller
 * and carrying the ciphertext as Base64. EncryptString and DecryptString need the same key and IV
 * for a round trip to give back the original text.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TalvoDor.Client
{
    internal static class AesOperation
    {
        internal static string EncryptString(string key, string plainText, string ivHex)
        {
            // Each character becomes one byte holding its character code, not a parsed hex pair,
            // so 16 ASCII characters give the 16-byte IV that AES needs. Convert.ToByte throws for
            // characters above 255.
            var iv = ivHex.ToArray().Select(s => Convert.ToByte(s)).ToArray();
            byte[] encrypted;

            using (var cryptor = Aes.Create())
            {
                // The UTF-8 key bytes must be 16, 24 or 32 long, or the setter throws; a
                // 32-character ASCII key gives AES-256.
                cryptor.Key = Encoding.UTF8.GetBytes(key);
                cryptor.IV = iv;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, cryptor.CreateEncryptor(cryptor.Key, cryptor.IV), CryptoStreamMode.Write))
                    using (StreamWriter sw = new StreamWriter(cs))
                        sw.Write(plainText);
                    // This runs only after the writer and CryptoStream are disposed, so the final
                    // padded block has already been flushed into ms.
                    encrypted = ms.ToArray();
                }
            }
            return Convert.ToBase64String(encrypted);
        }

        internal static string DecryptString(string key, string cipherText, string ivHex)
        {
            var iv = ivHex.ToArray().Select(s => Convert.ToByte(s)).ToArray();
            byte[] cipherTestByte = Convert.FromBase64String(cipherText);

            using (Aes cryptor = Aes.Create())
            {
                cryptor.Key = Encoding.UTF8.GetBytes(key);
                cryptor.IV = iv;

                using (MemoryStream ms = new MemoryStream(cipherTestByte))
                using (CryptoStream cs = new CryptoStream(ms, cryptor.CreateDecryptor(cryptor.Key, cryptor.IV), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(cs))
                    return reader.ReadToEnd();
            }
        }
    }
}
