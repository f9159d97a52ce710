/*
 * Reports whether removing all licenses succeeded.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1
{
    public class RemoveAllLicensesResponse
    {
        public bool IsSuccessful { get; set; }
    }

}
