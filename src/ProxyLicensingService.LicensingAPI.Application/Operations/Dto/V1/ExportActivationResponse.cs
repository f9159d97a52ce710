/*
 * Returns the offline token produced by an activation export.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ExportActivationResponse
{
    public string OfflineToken { get; set; }
}
