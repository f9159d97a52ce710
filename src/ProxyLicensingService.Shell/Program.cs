/*
 * Builds and runs the command-line shell. It locates the settings file and reads it, together with
 * environment variables, into a standalone configuration, which picks the online licensing address
 * before the host exists. It then builds a generic host whose container holds the HTTP client
 * factory, the application services and the bound options. Finally it resolves CommandLineApp and
 * passes it the raw arguments. The static online address must be set first, because the license
 * client reads it each time the client is resolved.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using ProxyLicensingService.Shell.Parsing;
using ProxyLicensingService.Shell.Services;
using ProxyLicensingService.Shell.Startup;
using ProxyLicensingService.Shell.Startup.Options;
using System;
using System.IO;
using System.Threading.Tasks;
using LicensingService.Shared.Utils;
using ProxyLicensingService.CLI.Services.ApiClient;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;

namespace ProxyLicensingService.Shell;

public static class Program
{
    public static async Task Main(string[] args)
    {
        // Resolve appsettings.json path consistently with service/menu:
        // - Snap: $SNAP_DATA/appsettings.json
        // - Windows installer: install dir next to exe
        // - Fallback: app base directory (development / publish)
        var configFilePath = ConfigurationRegistry.GetConfigFilePath();
        // GetDirectoryName gives null or empty when the path has no directory part, so the content
        // root falls back to the application base directory.
        var contentRoot = Path.GetDirectoryName(configFilePath);
        if (string.IsNullOrEmpty(contentRoot))
        {
            contentRoot = AppContext.BaseDirectory;
        }

        // Construct IConfiguration manually to read environment variables before DI.
        var config = new ConfigurationBuilder()
            .AddJsonFile(configFilePath)
            .AddEnvironmentVariables()
            .Build();
        // Staging is used only when the key exists and reads as true, so an absent key means
        // false.
        var useStaging = config.GetSection("UseStagingConfig").Exists() &&
                         config.GetValue<bool>("UseStagingConfig");

        Config.OnlineLicensingServiceURL = useStaging ? "https://licensing-staging.vendor.example/" : "https://licensing.vendor.example/";
        // A non-empty OnlineLicensingServiceURL setting overrides both built-in addresses,
        // whatever the staging choice was.
        if (!string.IsNullOrEmpty(config.GetValue<string>("OnlineLicensingServiceURL")))
            Config.OnlineLicensingServiceURL = config.GetValue<string>("OnlineLicensingServiceURL");

        var host = Host.CreateDefaultBuilder(args)
            .UseContentRoot(contentRoot)
            .ConfigureServices(services =>
            {
                services.AddHttpClient();
                // Removing the registered handler builder filters keeps the factory from adding
                // its default per-client handlers, such as logging, to the clients it creates.
                services.RemoveAll<IHttpMessageHandlerBuilderFilter>();
                ApplicationServiceRegistry.ConfigureDependencies(services);
                // Options bind to the manually built configuration, so sources that only the host
                // adds do not reach AppSettingsOptions.
                ConfigurationRegistry.RegisterOptions(services, config);
            })
            .Build();

        // our entry-point
        try
        {
            await host.Services.GetService<CommandLineApp>().RunAsync(args);
        }
        finally
        {
            // Disposing in finally releases container-owned services even when the command throws.
            host.Dispose();
        }
    }
}
