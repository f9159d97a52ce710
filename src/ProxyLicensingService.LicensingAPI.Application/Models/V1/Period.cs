/*
 * Names the two billing periods: a monthly one and a yearly one.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Models.V1;

public enum Period
{
    Month,
    Year
}
