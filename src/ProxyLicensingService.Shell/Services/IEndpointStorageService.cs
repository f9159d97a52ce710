/*
 * Contract for listing, adding and removing endpoint strings; add and remove return a success flag
 * and a message.
 */
namespace ProxyLicensingService.Shell.Services;

public interface IEndpointStorageService
{
    Task<List<string>> GetEndpointsAsync();
    Task<(bool success, string message)> AddEndpointAsync(string endpoint);
    Task<(bool success, string message)> RemoveEndpointAsync(string endpoint);
}
