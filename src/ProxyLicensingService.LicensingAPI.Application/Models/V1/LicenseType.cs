/*
 * Names the three license types that application models can carry.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Models.V1;

public enum LicenseType
{
    Consumption,
    Floating,
    Activation
}
