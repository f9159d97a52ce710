/*
 * Declares generation of a password string.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IPasswordGenerator
{
    public string GeneratePassword();
}
