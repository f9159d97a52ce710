/*
 * Declares adding a license by key, removing one by key and removing all licenses, each returning
 * a Result.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IRegistrationService
{
    Task<Result> AddLicenseAsync(AddLicenseRequest request);
    Task<Result> RemoveLicenseAsync(RemoveLicenseRequest request);
    Task<Result> RemoveAllLicensesAsync();
}
