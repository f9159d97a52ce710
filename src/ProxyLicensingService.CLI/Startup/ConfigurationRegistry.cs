/*
 * Binds the root configuration to AppSettingsOptions, so the top-level keys
 * LicensingServicePortNumber and IsOfflineMode are filled from the JSON file or environment
 * variables.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.CLI.Startup.Options;

namespace ProxyLicensingService.CLI.Startup;


public static class ConfigurationRegistry
{
    public static void RegisterOptions(this IServiceCollection services, IConfiguration configuration)
    {
        services
            .Configure<AppSettingsOptions>(configuration);
    }
}
