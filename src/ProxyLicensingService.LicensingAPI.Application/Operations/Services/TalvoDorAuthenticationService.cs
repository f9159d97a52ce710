/*
 * Turns a "basic " authorization header into a ClaimsPrincipal. It AES-decrypts the text after the
 * scheme with HeaderFactory's key and IV, then checks the plaintext's shape and expiry. Every
 * failure returns null instead of throwing: a missing or wrong scheme, a decryption error, a wrong
 * field count or marker, a non-integer license id, or an unparsable or past expiry.
 * AuthenticateAsync only wraps this synchronous work in a completed task.
 */
using TalvoDor.Client;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using System;
using System.Globalization;
using System.Security.Claims;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class TalvoDorAuthenticationService : ITalvoDorAuthenticationService
    {
        /// <summary>
        /// Matched ignoring case and including the space, so "Basic x" and "BASIC x" both pass; its
        /// length marks where the ciphertext begins.
        /// </summary>
        private const string Scheme = "basic ";

        public Task<ClaimsPrincipal> AuthenticateAsync(string authHeader)
        {
            return Task.FromResult(Authenticate(authHeader));
        }

        private static ClaimsPrincipal Authenticate(string authHeader)
        {
            if (string.IsNullOrWhiteSpace(authHeader) || !authHeader.StartsWith(Scheme, StringComparison.OrdinalIgnoreCase)) { return null; }

            string secret;
            try
            {
                secret = AesOperation.DecryptString(HeaderFactory.AesKey, authHeader.Substring(Scheme.Length).Trim(), HeaderFactory.IvHex);
            }
            catch (Exception)
            {
                return null;
            }

            // <Talvodor,version,systemId,token,licenseId,expiry>
            if (!secret.StartsWith('<') || !secret.EndsWith('>')) { return null; }
            // The range drops the angle brackets so the fields can be split; a comma inside any
            // field changes the count from six and the header is rejected.
            string[] parts = secret[1..^1].Split(',');
            if (parts.Length != 6 || parts[0] != "Talvodor") { return null; }
            if (!int.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out _)) { return null; }
            if (!DateTime.TryParse(parts[5], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime expiration)) { return null; }
            // Only an expiry strictly earlier than now is rejected, so one equal to the current
            // instant still passes.
            if (expiration < DateTime.UtcNow) { return null; }

            Claim[] claims =
            [
                new Claim("productVersion", parts[1]),
                new Claim("systemId", parts[2]),
                new Claim("token", parts[3]),
                new Claim("licenseId", parts[4]),
                new Claim("headerExpirationDate", parts[5])
            ];
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "Basic"));
        }
    }
}
