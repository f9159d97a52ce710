/*
 * Registers the shell's services in the container. The command app and command service are
 * transient. Endpoint storage is a singleton tied to the same settings file path that the host
 * reads. The two API clients are built by factory delegates each time they are resolved. The local
 * proxy client targets localhost on the configured port, and the online license client takes the
 * static address assigned at startup.
 */
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.Shell.Parsing;
using ProxyLicensingService.Shell.Services;
using ProxyLicensingService.Shell.Startup.Options;
using System;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;
using LicensingService.Shared.Utils;
using Utils = LicensingService.Shared.Utils.Utils;

namespace ProxyLicensingService.Shell.Startup;

public static class ApplicationServiceRegistry
{
    public static void ConfigureDependencies(IServiceCollection services)
    {
        services.AddTransient<CommandLineApp>();

        services.AddTransient<ICommandService, CommandService>();

        // As a singleton, every consumer shares one storage instance, built from the options and
        // settings path found on first resolution.
        services.AddSingleton<IEndpointStorageService>(x =>
        {
            var appOptions = x.GetRequiredService<Microsoft.Extensions.Options.IOptions<AppSettingsOptions>>();
            var configPath = ConfigurationRegistry.GetConfigFilePath();
            return new EndpointStorageService(appOptions, configPath);
        });
        // Because the client is transient, the port is read from options on each resolution and
        // inserted into the localhost base address.
        services.AddTransient<ProxyLicensingService.CLI.Services.ApiClient.IProxyApiClient>(x =>
        {
            var appOptions = x.GetRequiredService<Microsoft.Extensions.Options.IOptions<AppSettingsOptions>>();
            var httpClientFactory = x.GetRequiredService<System.Net.Http.IHttpClientFactory>();
            return new ProxyLicensingService.CLI.Services.ApiClient.ProxyServiceClient(
                $"http://localhost:{appOptions.Value.LicensingServicePortNumber}/",
                httpClientFactory,
                "1.1.1.1", "SystemId", "Token", 1);
        });
        services.AddTransient<IProxyApiClientFactory, ProxyApiClientFactory>();
        services.AddTransient<ILicenseAPIClient>(x => 
        {
            var httpClientFactory = x.GetRequiredService<System.Net.Http.IHttpClientFactory>();
            var licensingServiceClientUrl = Options.Config.OnlineLicensingServiceURL;
            var version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            // A new random token is made per resolution, so each transient license client carries
            // its own instance token.
            var applicationInstanceToken = TalvoDor.Client.HeaderFactory.CreateRandomToken(20);
            return new TalvoDor.Client.LicensingServiceClient(licensingServiceClientUrl, httpClientFactory, version, "ptl", applicationInstanceToken, 1,
                httpClient => Utils.PlatformInfo.AddUserAgentHeader(httpClient, "LGS_Shell"));
        });
    }
}
