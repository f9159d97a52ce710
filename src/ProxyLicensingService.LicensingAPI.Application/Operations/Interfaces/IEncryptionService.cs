/*
 * Declares generic encoding of an object to a string and decoding back into a DecodeResult.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Services;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IEncryptionService
{
    string Encode<T>(T request);
    DecodeResult<T> Decode<T>(string encodedData);
}
