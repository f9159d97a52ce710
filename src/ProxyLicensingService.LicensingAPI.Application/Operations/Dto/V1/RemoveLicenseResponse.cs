/*
 * Reports whether removing a license succeeded.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1
{
    public class RemoveLicenseResponse
    {
        public bool IsSuccessful { get; set; }
    }

}
