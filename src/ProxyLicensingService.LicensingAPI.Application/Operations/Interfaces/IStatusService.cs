/*
 * Declares retrieval of the service status, wrapped in a Result.
 */
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IStatusService
{
    Task<Result> GetStatusAsync();
}
