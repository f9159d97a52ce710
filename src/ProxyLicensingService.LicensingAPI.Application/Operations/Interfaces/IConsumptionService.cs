/*
 * Declares consumption recording for a ConsumeRequest, with the outcome wrapped in a Result.
 */
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface IConsumptionService
{
    Task<Result> Consume(ConsumeRequest consumeRequest);
}
