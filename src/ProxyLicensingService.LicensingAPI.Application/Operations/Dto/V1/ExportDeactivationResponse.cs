/*
 * Returns the offline token produced by a deactivation export.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1
{
    public class ExportDeactivationResponse
    {
        public string OfflineToken { get; set; }
    }
}
