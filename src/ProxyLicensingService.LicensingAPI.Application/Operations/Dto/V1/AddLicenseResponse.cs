/*
 * Reports whether an add-license operation succeeded.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class AddLicenseResponse
{
    public bool IsSuccessful { get; set; }
}
