/*
 * Turns objects into encrypted strings and back. Encode serializes to JSON and encrypts with the
 * shared AES key and IV, and Decode reverses both steps.
 */
using TalvoDor.Client;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using System;
using System.Text.Json;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class EncryptionService : IEncryptionService
    {
        public string Encode<T>(T request)
        {
            return AesOperation.EncryptString(HeaderFactory.AesKey, JsonSerializer.Serialize(request), HeaderFactory.IvHex);
        }

        public DecodeResult<T> Decode<T>(string encodedData)
        {
            try
            {
                T value = JsonSerializer.Deserialize<T>(AesOperation.DecryptString(HeaderFactory.AesKey, encodedData, HeaderFactory.IvHex));
                // A payload that decrypts to the JSON literal null deserializes to null for
                // reference types and is reported as an empty token.
                if (value == null) { return new DecodeResult<T> { IsSuccess = false, ErrorMessage = "Token is empty" }; }

                return new DecodeResult<T> { IsSuccess = true, Value = value };
            }
            catch (Exception e)
            {
                // Decryption and parse errors are returned, not thrown, with the exception message
                // appended.
                return new DecodeResult<T> { IsSuccess = false, ErrorMessage = "Invalid token: " + e.Message };
            }
        }
    }
}
