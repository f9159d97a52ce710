/*
 * Builds the Authorization header value. A comma-separated record of version, system id, token,
 * license id and a UTC expiry ten minutes ahead is AES-encrypted with the fixed key and IV, then
 * prefixed with "basic ". CreateRandomToken separately makes random uppercase alphanumeric tokens.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace TalvoDor.Client
{
    public class HeaderFactory : IHeaderFactory
    {
        internal const string AesKey = @"YOUR-32-CHARACTER-AES-KEY-HERE!!";
        internal const string IvHex = @"196393ed6ee5a408";

        public static string CreateRandomToken(int length = 20)
        {
            // Each of the length positions is drawn independently from 36 characters with a
            // cryptographic RNG; the default gives 20 characters.
            var result = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length).Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
            return result;
        }

        public string CreateHeader(string version, string systemId, string token, string licenseId)
        {
            var tokenExpiration = DateTime.UtcNow.AddMinutes(10);
            // "o" -> 2024-10-28T07:41:13.0459660Z // e.g.
            var dateString = tokenExpiration.ToString("o", CultureInfo.InvariantCulture);
            var secret = $"<Talvodor,{version},{systemId},{token},{licenseId},{dateString}>";
            var encryptedString = AesOperation.EncryptString(AesKey, secret, IvHex);
            return "basic " + encryptedString;
        }
    }
}
