/*
 * Declares how a system id and a numeric license id are derived from a license key.
 */
using ProxyLicensingService.LicensingAPI;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces
{
    public interface ILicenseCreatorApi
    {
        string GetSystemIdFromLicenseKey(string licenseKey);
        int GetLicenseIdFromLicenseKey(string licenseKey);
    }
}
