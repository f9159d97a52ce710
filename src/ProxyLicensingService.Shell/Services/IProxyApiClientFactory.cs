using ProxyLicensingService.CLI.Services.ApiClient;

namespace ProxyLicensingService.Shell.Services;

/// <summary>
/// Factory for creating IProxyApiClient instances bound to a specific endpoint (baseUrl).
/// </summary>
public interface IProxyApiClientFactory
{
    IProxyApiClient CreateForEndpoint(string baseUrl);
}
