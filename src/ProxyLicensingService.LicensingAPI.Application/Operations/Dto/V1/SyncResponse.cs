/*
 * Reports whether a sync succeeded.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class SyncResponse
{
    public bool IsSuccessful { get; set; }
}
