/*
 * Declares export and import of offline deactivations, each returning a Result.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces
{
    public interface IOfflineDeactivationService
    {
        Task<Result> ExportDeactivationAsync(ExportDeactivationRequest request);
        Task<Result> ImportDeactivationAsync(ImportDeactivationRequest request);
    }
}
