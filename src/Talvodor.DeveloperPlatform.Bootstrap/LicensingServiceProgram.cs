/*
 * Builds and runs a generic host whose web layer uses the startup type the caller supplies.
 * Serilog is configured from configuration and registered services, with a fixed-format console
 * sink. The caller's optional callback runs after logging is attached but before the web defaults
 * are applied. Running blocks until the host shuts down, after which the entry point returns 0.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;
using Serilog;
using Serilog.Events;

namespace Talvodor.DeveloperPlatform.Bootstrap;

public static class LicensingServiceProgram
{
    public static int MainEntry<TStartup>(string[] args, Action<IHostBuilder>? addHostBuilderConfig = null)
        where TStartup : LicensingServiceStartup
    {
        CreateHostBuilder<TStartup>(args, addHostBuilderConfig);
        return 0;
    }

    private static void CreateHostBuilder<TStartup>(string[] args, Action<IHostBuilder>? addHostBuilderConfig)
        where TStartup : LicensingServiceStartup
    {
        var hostingBuilder = Host.CreateDefaultBuilder(args);
        // writeToProviders also forwards events to registered Microsoft.Extensions.Logging
        // providers, and ReadFrom.Services adds any ILogEventSink in the container, such as the
        // OpenTelemetry sink.
        hostingBuilder.UseSerilog((context, services, configuration) => configuration
               .ReadFrom.Configuration(context.Configuration)
               .ReadFrom.Services(services)
               .Enrich.FromLogContext()
               .Enrich.WithProperty("ApplicationName", context.Configuration["ApplicationName"])
               .WriteTo.Console(LogEventLevel.Verbose, "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}"),
               writeToProviders: true);

        addHostBuilderConfig?.Invoke(hostingBuilder);

        hostingBuilder.ConfigureWebHostDefaults(webBuilder =>
        {
            webBuilder.ConfigureKestrel(options =>
            {
                // Lets HTTP/2 and HTTP/3 requests carry a :scheme header that differs from the
                // transport's scheme.
                options.AllowAlternateSchemes = true;
            });
            webBuilder.UseStartup<TStartup>();
        });

        hostingBuilder.Build().Run();
    }
}
