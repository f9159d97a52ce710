/*
 * Declares export and import of offline activations, each returning a Result.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IOfflineActivationService
{
    Task<Result> ExportActivationAsync(ExportActivationRequest request);
    Task<Result> ImportActivationAsync(ImportActivationRequest request);
}
