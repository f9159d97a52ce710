/*
 * Registers the command-line classes and the API client as transient services, so each resolution
 * builds new instances.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ProxyLicensingService.CLI.Parsing;
using ProxyLicensingService.CLI.Services;
using ProxyLicensingService.CLI.Services.ApiClient;
using ProxyLicensingService.CLI.Startup.Options;
using TalvoDor.Client;

namespace ProxyLicensingService.CLI.Startup;

public static class ApplicationServiceRegistry
{
    public static void ConfigureDependencies(IServiceCollection services)
    {
        services.AddTransient<CommandLineApp>();
        services.AddTransient<ICommandService, CommandService>();
        services.AddTransient<IHeaderFactory, HeaderFactory>();
        services.AddTransient<IProxyApiClient>(x =>
        {
            var settings = x.GetRequiredService<IOptions<AppSettingsOptions>>();
            var httpClientFactory = x.GetRequiredService<IHttpClientFactory>();
            return new ProxyServiceClient(
                $"http://localhost:{settings.Value.LicensingServicePortNumber}/",
                httpClientFactory,
                "1.1.1.1",
                "SystemId",
                "Token",
                1
            );
        });
    }
}
