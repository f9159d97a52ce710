/*
 * An IServiceCollection extension that takes the app configuration; its body adds no
 * registrations.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ProxyLicensingService.LicensingAPI.StartupExtensions;

public static class ConfigurationRegistry
{
    public static void RegisterOptions(this IServiceCollection services, IConfiguration configuration)
    {
    }
}
