using TalvoDor.FourHeights.Licensing;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services;

/// <summary>
/// Reads license information from license key strings using the
/// TalvoDor.FourHeights.Licensing SDK.
/// </summary>
public class LicenseSdkService : ILicenseCreatorApi
{
    /// <inheritdoc />
    public int GetLicenseIdFromLicenseKey(string licenseKey) => new License(licenseKey).Id;

    /// <inheritdoc />
    public string GetSystemIdFromLicenseKey(string licenseKey)
    {
        var license = new License(licenseKey);
        // Each call parses the key again; nothing is cached between calls.
        return license.ComputeSystemFingerprint(Scope.Os);
    }
}
