/*
 * Returns a version string.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class VersionResponse
{
    public string Version { get; set; }
}
