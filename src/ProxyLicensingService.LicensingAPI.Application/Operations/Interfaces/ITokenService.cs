/*
 * Declares creation of a random token of a requested length.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface ITokenService
{
    string CreateRandomToken(int length);
}
