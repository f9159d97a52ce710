/*
 * Entry point: builds the configuration, sets up a host whose service container supplies
 * CommandLineApp, and runs it with the raw arguments.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using ProxyLicensingService.CLI.Parsing;
using ProxyLicensingService.CLI.Startup;

namespace ProxyLicensingService.CLI;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var appsettings = "appsettings.json";
        // When SNAP_DATA is set, appsettings.json is read from that directory instead of the
        // working directory.
        var envValue = Environment.GetEnvironmentVariable("SNAP_DATA");
        if (!string.IsNullOrEmpty(envValue))
        {
            appsettings = $"{envValue}/appsettings.json";
        }
            
        // The JSON file is not optional, so a missing file fails here. Environment variables are
        // added after it and override its keys.
        var config = new ConfigurationBuilder()
            .AddJsonFile(appsettings)
            .AddEnvironmentVariables()
            .Build();
            
        using var host = Host.CreateDefaultBuilder(args)
            .ConfigureServices(services =>
            {
                services.AddHttpClient();
                // Removes the handler filters that AddHttpClient registers, such as its request
                // logging, so clients from the factory get no extra handlers. This call must come
                // after AddHttpClient.
                services.RemoveAll<IHttpMessageHandlerBuilderFilter>();
                
                ApplicationServiceRegistry.ConfigureDependencies(services);
                // Options are bound from the configuration built above, not from the host's own
                // configuration.
                ConfigurationRegistry.RegisterOptions(services, config);
            })
            .Build();
        
        // The host is built but never started; it serves only as the service container.
        var app = host.Services.GetService<CommandLineApp>();
        await app!.RunAsync(args);
    }
}
