/*
 * Builds a fresh IProxyApiClient for a given base URL, sharing the injected IHttpClientFactory
 * across all the clients it creates. Each call appends a trailing slash to the URL if needed,
 * reads the entry assembly's version, generates a new random instance token, and passes these
 * together with a fixed application name and a retry limit of one to ProxyServiceClient.
 */
using System.Net.Http;
using System.Reflection;
using ProxyLicensingService.CLI.Services.ApiClient;
using TalvoDor.Client;

namespace ProxyLicensingService.Shell.Services;

public class ProxyApiClientFactory : IProxyApiClientFactory
{
    private readonly IHttpClientFactory _httpClientFactory;

    public ProxyApiClientFactory(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public IProxyApiClient CreateForEndpoint(string baseUrl)
    {
        if (!baseUrl.EndsWith("/"))
            baseUrl += "/";

        // Uses the version of the entry assembly, which is the running executable, not of this
        // library's assembly.
        var applicationVersion = Assembly.GetEntryAssembly()!.GetName()!.Version!.ToString()!;
        // A new token is drawn on every call, so two clients created for the same URL still carry
        // different instance tokens.
        var applicationInstanceToken = HeaderFactory.CreateRandomToken(20);

        return new ProxyServiceClient(
            baseUrl: baseUrl,
            httpClientFactory: _httpClientFactory,
            applicationVersion: applicationVersion,
            applicationName: "ptl",
            applicationInstanceToken: applicationInstanceToken,
            maxRetryAttempt: 1);
    }
}
