/*
 * Declares asynchronous retrieval of the system id.
 */
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
public interface ISystemIdProvider
{
    Task<string> GetSystemIdAsync();
}
