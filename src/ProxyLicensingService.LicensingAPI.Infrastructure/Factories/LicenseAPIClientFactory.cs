/*
 * Creates licensing service clients aimed at Config.OnlineLicensingServiceURL, each bound to the
 * caller's system id, token and license id.
 */
using System.Net.Http;
using System.Reflection;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;
using PlatformInfo = LicensingService.Shared.Utils.Utils.PlatformInfo;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Factories;

public class LicenseAPIClientFactory : ILicenseAPIClientFactory
{
    private readonly IHttpClientFactory _httpClientFactory;

    public LicenseAPIClientFactory(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public ILicenseAPIClient CreateLicensingServiceClient(string systemId, string token, int licenseId)
    {
        // The running application's entry assembly version is passed to every client.
        var version = Assembly.GetEntryAssembly().GetName().Version.ToString();
        // Each client draws HttpClients from the shared factory and gets a hook that adds a user
        // agent header tagged "LGS".
        return new LicensingServiceClient(Config.OnlineLicensingServiceURL, _httpClientFactory, version, systemId, token, licenseId,
            httpClient => PlatformInfo.AddUserAgentHeader(httpClient, "LGS"));
    }
}
